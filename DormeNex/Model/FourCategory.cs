/*
 * A category record holding Id, AltKategoriId and Adi.
 */
namespace DormeNex.Model
{
    public class FourCategory
    {
        public int Id { get; set; }
        public int AltKategoriId { get; set; }
        public string Adi { get; set; }
    }
}
