/*
 * Channel payload with a timestamp; Size is its byte length, zero when Value is null.
 */
namespace RedisAdmin.Models;

public class Message
{
    public long Size { get { return this.Value?.Length ?? 0; } }
    public DateTime DateTime { get; set; }
    public byte[] Value { get; set; }
    public string Channel { get; set; }
}
