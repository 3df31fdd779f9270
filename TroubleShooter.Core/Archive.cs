namespace TroubleShooter.Core
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    /// <summary>
    /// The archive of a collection: the zip of the target folder, named after the product and the
    /// customer, and whether it is uploaded.
    /// </summary>
    public static class Archive
    {
        /// <summary>
        /// True when the customer asked for the archive to be uploaded.
        /// </summary>
        public static bool UPLOAD = false;

        /// <summary>
        /// The customer's e-mail address, part of the archive's name.
        /// </summary>
        public static string CUSTOMER = string.Empty;

        /// <summary>
        /// Zips the target folder into a file beside it and returns the file's path.
        /// </summary>
        internal static string Create(ProductModel model)
        {
            string customer = new string((CUSTOMER ?? string.Empty).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            string name = string.Format("{0}_{1}_{2:yyyyMMdd-HHmmss}.zip", model.ProductID, customer, DateTime.Now);
            string path = Path.Combine(Path.GetDirectoryName(model.TargetFolder.TrimEnd(Path.DirectorySeparatorChar)), name);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            ZipFile.CreateFromDirectory(model.TargetFolder, path, CompressionLevel.Optimal, false);
            return path;
        }
    }
}
