/*
 * A product summary with Id, UrunAdi and Gorsel, the same shape as CategoryProduct.Product.
 */
namespace DormeNex.Model
{
    public class ProductSimilar
    {
        public int Id { get; set; }
        public string UrunAdi { get; set; }
        public string Gorsel { get; set; }
    }
}
