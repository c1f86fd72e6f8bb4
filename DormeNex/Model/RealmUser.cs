/*
 * A Username and Password pair stored through Realm; Session keeps at most one.
 */
using Realms;

namespace DormeNex.Model
{
    public class RealmUser : RealmObject
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
