/*
 * A list of product summaries, each with Id, UrunAdi and Gorsel. The list starts empty, and three
 * subclasses reuse it unchanged.
 */
using System.Collections.Generic;

namespace DormeNex.Model
{
    public class CategoryProduct
    {
        public List<Product> Products { get; set; } = new List<Product>();

        public class Product
        {
            public int Id { get; set; }
            public string UrunAdi { get; set; }
            public string Gorsel { get; set; }
        }
    }
}
