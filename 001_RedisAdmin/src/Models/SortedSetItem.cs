/*
 * Sorted-set member bytes with score, plus optional nullable longitude and latitude.
 */
namespace RedisAdmin.Models;

public class SortedSetItem
{
    public double? Lon { get; set; }
    public double? Lat { get; set; }
    public byte[] Value { get; set; }
    public double Score { get; set; }
}
