/*
 * A plain Id and Adi pair, used by Session's choice lists and by Regions.
 */
namespace DormeNex.Model
{
    public class Static
    {
        public int Id { get; set; }
        public string Adi { get; set; }
    }
}
