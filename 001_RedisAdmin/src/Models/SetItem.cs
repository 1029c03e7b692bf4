/*
 * Wraps a single set member value as a raw byte array.
 */
namespace RedisAdmin.Models;

public class SetItem
{
    public byte[] Value { get; set; }
}
