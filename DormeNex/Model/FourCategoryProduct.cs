/*
 * Adds nothing to CategoryProduct; only the type name differs.
 */
namespace DormeNex.Model
{
    public class FourCategoryProduct : CategoryProduct
    {
    }
}
