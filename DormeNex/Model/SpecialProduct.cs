/*
 * A product summary keyed by UrunId, with UrunAdi and Gorsel strings.
 */
namespace DormeNex.Model
{
    public class SpecialProduct
    {
        public int UrunId { get; set; }
        public string UrunAdi { get; set; }
        public string Gorsel { get; set; }
    }
}
