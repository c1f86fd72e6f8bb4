/*
 * Countries, cities and districts as three flat lists, each starting empty. City adds UlkeId and
 * District adds IL_Id to Static's Id and Adi.
 */
using System.Collections.Generic;

namespace DormeNex.Model
{
    public class Regions
    {
        public List<Static> Countries { get; set; } = new List<Static>();
        public List<City> Cities { get; set; } = new List<City>();
        public List<District> Districts { get; set; } = new List<District>();

        public class City : Static
        {
            public int UlkeId { get; set; }
        }

        public class District : Static
        {
            public int IL_Id { get; set; }
        }
    }
}
