// Stand-in for the Java-style ZXing port's namespace com.google.zxing.common: the part files import it and take
// nothing from it (ZXing.Net, a served package, does the QR work); it holds one empty marker type.
namespace com.google.zxing.common
{
    public static class ZxingCommonInfo
    {
    }
}
