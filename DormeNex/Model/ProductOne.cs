/*
 * Detail record of one product. UrunKodu, Marka and Kategori are strings only. AnaKategori,
 * AltKategori and KategoriDort each come as an int id plus a string. Last come eight decimals: En,
 * Boy, Yukseklik and Agirlik, each repeated with a Dara prefix.
 */
namespace DormeNex.Model
{
    public class ProductOne
    {
        public string UrunKodu { get; set; }
        public string Marka { get; set; }
        public string Kategori { get; set; }
        public int AnaKategoriId { get; set; }
        public string AnaKategori { get; set; }
        public int AltKategoriId { get; set; }
        public string AltKategori { get; set; }
        public int KategoriDortId { get; set; }
        public string KategoriDort { get; set; }
        public decimal En { get; set; }
        public decimal Boy { get; set; }
        public decimal Yukseklik { get; set; }
        public decimal Agirlik { get; set; }
        public decimal DaraEn { get; set; }
        public decimal DaraBoy { get; set; }
        public decimal DaraYukseklik { get; set; }
        public decimal DaraAgirlik { get; set; }
    }
}
