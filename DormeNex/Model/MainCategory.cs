/*
 * A category record holding Id, KategoriId and Adi.
 */
namespace DormeNex.Model
{
    public class MainCategory
    {
        public int Id { get; set; }
        public int KategoriId { get; set; }
        public string Adi { get; set; }
    }
}
