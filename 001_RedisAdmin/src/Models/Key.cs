/*
 * Describes a listed key: raw name, KeyType, and endpoint index and name.
 */
namespace RedisAdmin.Models;

public class Key
{
    public byte[] Name { get; set; }
    public KeyType Type { get; set; }
    public int EndPointIndex { get; set; }
    public string EndPoint { get; set; }
}
