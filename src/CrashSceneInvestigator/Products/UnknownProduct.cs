/*
 * Fallback product for unrecognized paths: its archive entries sit at the archive root, and it
 * reports no install folder.
 */
using System;

namespace CrashSceneInvestigator.Products
{
    public class UnknownProduct : LorrovikProduct
    {
        private const string ProductName = "Unknown Application";


        public UnknownProduct()
            : base(ProductName)
        {
        }

        public override string ArchivePath
        {
            get { return @"\"; }
        }

        public override string GetInstallFolderPath()
        {
            return null;
        }
    }
}
