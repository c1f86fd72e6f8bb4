namespace DormeNex.Model
{
    // Product/Special'ın aldığı liste numaraları.
    public static class UrunListeleri
    {
        /// <summary>
        /// Sent as the a parameter; the values must match what the server expects.
        /// </summary>
        public static int Favori() => 1;

        public static int OneCikan() => 2;
    }
}
