/*
 * Splits an asset record's Path variable into a bundle path and a resource name; a null record or
 * an empty path leaves the name null.
 */
using System.IO;

namespace ZenroNor
{
    public class UnityResourceData
    {
        public string ResName { get; private set; }
        public string ResBundle { get; private set; }
        public void Reset(DBObject asset)
        {
            if (asset == null)
            {
                ResName = null;
                ResBundle = null;
            }
            else
            {
                ResBundle = asset.GetVariable("Path", (string)null);

                if (string.IsNullOrEmpty(ResBundle))
                {
                    ResName = null;
                }
                else
                {
                    // The name is the last path segment, so "Roles/Hero" gives "Hero".
                    ResName = Path.GetFileName(ResBundle);
                }
            }
        }
        public UnityResourceData(DBObject asset)
        {
            Reset(asset);
        }
    }
}
