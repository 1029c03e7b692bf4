/*
 * Holds one hash field name and its value as raw bytes.
 */
namespace RedisAdmin.Models;

public class HashItem
{
    public byte[] Name { get; set; }
    public byte[] Value { get; set; }
}
