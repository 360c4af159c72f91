/*
 * Declares compression of image bytes by a given percentage, returning the resulting bytes.
 */
namespace JalbeTra.Contracts.General
{
    public interface IImageCompressionService
    {
        byte[] Compress(byte[] data, int comporessPercentage);
    }
}
