/*
 * The user kept by Session, carrying only an integer Id.
 */
namespace DormeNex.Model
{
    public class User
    {
        public int Id { get; set; }
    }
}
