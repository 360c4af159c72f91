/*
 * One stored claim document: its id, file type and raw content bytes.
 */
namespace JalbeTra.Models
{
    public class ClaimQueueDocument
    {
        public int Id { get; set; }
        public string FileType { get; set; }
        public byte[] Content { get; set; }
    }
}
