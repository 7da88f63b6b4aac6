namespace IxneNo.Core
{
    public class GameConstant
    {
        /// <summary>
        /// The soul-root mask with all five roots set (bits 1 to 5).
        /// </summary>
        public static readonly int FullSoulRoots = 62;
    }
}
