/*
 * A category record holding Id, AnaKategoriId and Adi.
 */
namespace DormeNex.Model
{
    public class SubCategory
    {
        public int Id { get; set; }
        public int AnaKategoriId { get; set; }
        public string Adi { get; set; }
    }
}
