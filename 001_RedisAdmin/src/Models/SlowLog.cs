/*
 * Record of one slow-log entry: id, Unix timestamp, execution time, command and client.
 */
namespace RedisAdmin.Models;

public class SlowLog
{
    public long Id { get; set; }
    public long UnixTimestamp { get; set; }
    public long ExecTime { get; set; }
    public string Command { get; set; }
    public string ClientHost { get; set; }
    public string ClientName { get; set; }
}
