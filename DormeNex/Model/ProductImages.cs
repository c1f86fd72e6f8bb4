/*
 * One image entry holding only its Path string.
 */
namespace DormeNex.Model
{
    public class ProductImages
    {
        public string Path { get; set; }
    }
}
