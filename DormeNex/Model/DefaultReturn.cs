/*
 * A Result flag paired with a Message string.
 */
namespace DormeNex.Model
{
    public class DefaultReturn
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }
}
