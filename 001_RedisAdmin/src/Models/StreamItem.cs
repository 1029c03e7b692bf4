/*
 * Stream entry: raw byte identifier with its value held as text.
 */
namespace RedisAdmin.Models;

public class StreamItem
{
    public byte[] Id { get; set; }
    public string Value { get; set; }
}
