namespace IxneNo.Core
{
    public class GameConstant
    {
        /// <summary>
        /// Shared constant kept as a single static value.
        /// </summary>
        public static readonly int FullSoulRoots = 62;
    }
}
