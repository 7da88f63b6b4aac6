/*
 * Holds fixed item ids as named constants, plus NeedNotify, which returns true only for the five
 * ids it lists.
 */
namespace IxneNo.Core
{
    public class eItem
    {
        public static readonly long MetalExp = 101;
        public static readonly long WoodExp = 102;
        public static readonly long WaterExp = 103;
        public static readonly long FireExp = 104;
        public static readonly long EarthExp = 105;

        public static readonly long Lingshi = 201;
        public static readonly long AdTicket = 202;
        public static readonly long ShengWang = 203;

        public static readonly long Qianghua = 300001;
        public static readonly long Xisuidan = 502402;
        public static readonly long Pojingdan = 502502;

        public static bool NeedNotify(long id)
        {
            // Compares by value, so any other id, including the exp ids and AdTicket, gives false.
            return id == Lingshi || id == ShengWang || id == Qianghua || id == Xisuidan || id == Pojingdan;
        }
    }
}
