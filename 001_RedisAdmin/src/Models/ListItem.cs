/*
 * Pairs a list element's raw bytes with its long position index.
 */
namespace RedisAdmin.Models;

public class ListItem
{
    public long Index { get; set; }
    public byte[] Value { get; set; }
}
