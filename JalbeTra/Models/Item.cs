/*
 * Generic id, text and description triple, all held as strings.
 */
namespace JalbeTra.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
