/*
 * Keeps a SharpZipLib inflater and deflater, and declares two entry points into the native library
 * nativelibs that compress or uncompress a byte range into an output buffer.
 */
namespace RaiderHeroes.App.Scripts
{
    using ICSharpCode.SharpZipLib.Zip.Compression;
    using System.Runtime.InteropServices;

    public class CompressTool
    {
        private static readonly Inflater _inflater = new Inflater();
        /// <summary>
        /// The argument 4 is the compression level on SharpZipLib's 0 to 9 scale.
        /// </summary>
        private static readonly Deflater _defflater = new Deflater(4);
        [DllImport("nativelibs")]
        public static extern int Uncompress(byte[] data, int offset, int len, byte[] outputBuff, int outputLen);
        [DllImport("nativelibs")]
        public static extern int Compress(byte[] inputData, int offset, int len, byte[] ouputBuff, int outputOffset, int outputLen);
    }
}
