/*
 * A category record holding an integer Id and a KategoriAdi string.
 */
namespace DormeNex.Model
{
    public class Category
    {
        public int Id { get; set; }
        public string KategoriAdi { get; set; }
    }
}
