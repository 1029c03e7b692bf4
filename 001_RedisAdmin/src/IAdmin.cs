/*
 * Declares the disposable contract for an administration client over a keyed data store: reading,
 * writing, counting, checking, renaming and deleting strings, hashes, lists, sets, sorted sets and
 * streams. The data calls take an int database number, with keys and values passed as raw byte
 * arrays. Paging methods take a cursor and a page size, append results into a caller-supplied list
 * of model objects, and return a cursor of the same type as the one passed in. Scripting, server
 * info, slow-log and publish/subscribe calls sit alongside, several of them returning tasks.
 */
using RedisAdmin.Models;
using System.Net;

namespace RedisAdmin;

/// <summary>
/// Extends IDisposable, so whoever creates an implementation is expected to dispose it when
/// finished.
/// </summary>
public interface IAdmin : IDisposable
{
    #region commands

    byte[] GetString(int dbNumber, byte[] key);

    byte[] GetHashItem(int dbNumber, byte[] key, byte[] hashKey);

    Task<string> Execute(string command);

    /// <summary>
    /// Both settings come back together as a named tuple of two longs instead of through two calls.
    /// </summary>
    Task<(long SlowLogMaxLen, long SlowLogLogSlowerThan)> GetSlowLogConfig();

    Task<List<SlowLog>> GetSlowLogs(int count = 0);

    /// <summary>
    /// The result groups string key/value pairs under a string key; section defaults to null.
    /// </summary>
    IGrouping<string, KeyValuePair<string, string>>[] ServerInfo(string section = null);

    long GetTtl(int dbNumber, byte[] key);

    void SetTtl(int dbNumber, byte[] key, long ttl);

    #endregion

    int Databases();

    List<long> KeySize(int dbNumber, List<Key> keys);

    List<string> KeysEncoding(int dbNumber, List<Key> keys);

    Version Version();

    string RedisMode();

    void LoadLonLat(int dbNumber, byte[] key, List<SortedSetItem> sortedSetItem);

    /// <summary>
    /// pattern defaults to "*" and faster to true, the same defaults used by TotalKeyCluster,
    /// TotalHashKey, TotalSet, TotalList and TotalSortedSet.
    /// </summary>
    long TotalKey(int dbNumber, string pattern = "*", bool faster = true);

    /// <summary>
    /// This parameterless overload returns its counts in a dictionary keyed by int, the same type
    /// as dbNumber elsewhere.
    /// </summary>
    Dictionary<int, long> TotalKey();

    long TotalKeyCluster(string pattern = "*", bool faster = true);

    long TotalHashKey(int dbNumber, byte[] key, string pattern = "*", bool faster = true);

    long TotalSet(int dbNumber, byte[] key, string pattern = "*", bool faster = true);

    long TotalList(int dbNumber, byte[] key, string pattern = "*", bool faster = true);

    long TotalStreamItems(int dbNumber, byte[] key);

    long TotalSortedSet(int dbNumber, byte[] key, string pattern = "*", bool faster = true);

    bool KeyExist(int dbNumber, byte[] key);

    bool HashKeyExist(int dbNumber, byte[] key, byte[] hkey);

    bool SetItemExist(int dbNumber, byte[] key, byte[] setItem);

    bool ZSetItemExist(int dbNumber, byte[] key, byte[] zsetItem);

    bool StreamItemExist(int dbNumber, byte[] key, byte[] streamId);

    /// <summary>
    /// endPoint is optional and defaults to null; found keys are appended to the outKeys list the
    /// caller supplies.
    /// </summary>
    long PageKey(int dbNumber, long cursor, int pageSize, List<Key> outKeys, string pattern = "*", EndPoint endPoint = null);

    /// <summary>
    /// Cursors are held per EndPoint in both the argument and the returned dictionary, and there is
    /// no dbNumber parameter.
    /// </summary>
    Dictionary<EndPoint, long> PageKeyCluster(Dictionary<EndPoint, long> cursors, int pageSize, List<Key> outKeys, string pattern = "*");

    long PageSet(int dbNumber, byte[] key, long cursor, int pageSize, List<SetItem> setItems, string pattern = "*");

    long PageList(int dbNumber, byte[] key, long cursor, int pageSize, List<ListItem> listItems);

    long PageSortedSet(int dbNumber, byte[] key, long cursor, int pageSize, List<SortedSetItem> zSetItems, string pattern = "*", bool loadLonLat = false);

    long PageHashKey(int dbNumber, byte[] key, long cursor, int pageSize, List<HashItem> hashItems, string pattern = "*");

    /// <summary>
    /// Stream paging takes a string cursor and returns a string, unlike the long cursors of the
    /// other Page methods.
    /// </summary>
    string PageStream(int dbNumber, byte[] key, string cursor, int pageSize, List<StreamItem> streamItems);

    void DeleteKey(int dbNumber, List<byte[]> keys);

    void DeleteHashKey(int dbNumber, byte[] key, byte[] hkey);

    void DeleteSetItem(int dbNumber, byte[] key, byte[] value);

    void DeleteSortedSetItem(int dbNumber, byte[] key, byte[] value);

    void DeleteStreamItem(int dbNumber, byte[] key, byte[] messageId);

    void DeleteListItem(int dbNumber, byte[] key, long index);

    void RenameKey(int dbNumber, byte[] old, byte[] newKey);

    void RenameHashKey(int dbNumber, byte[] key, byte[] oldHashKey, byte[] newHashKey);

    bool ModifySetItem(int dbNumber, byte[] key, byte[] oldValue, byte[] newValue);

    bool ModifySortedSetItem(int dbNumber, byte[] key, byte[] oldValue, byte[] newValue);

    void ModifyListItem(int dbNumber, byte[] key, long index, byte[] newValue);

    void ModifyScore(int dbNumber, byte[] key, byte[] value, double newScore);

    void SetString(int dbNumber, byte[] key, byte[] value);

    void SetHash(int dbNumber, byte[] key, byte[] hkey, byte[] value);

    /// <summary>
    /// value defaults to null and id to "*"; the result comes back as a byte array.
    /// </summary>
    byte[] AddStream(int dbNumber, byte[] key, Dictionary<string, object> value = null, string id = "*");

    bool AddSet(int dbNumber, byte[] key, byte[] value);

    bool AddSortedSet(int dbNumber, byte[] key, byte[] value, double score = 0);

    void AddList(int dbNumber, byte[] key, byte[] value, bool left = true);

    #region scripting

    string EvalLua(int dbNumber, string luaScript, string[] keys, string[] args);

    string ScriptFlush();

    string ScriptKill();

    string ScriptExists(string hash);

    string ScriptLoad(string luaScript);

    string EvalSha(int dbNumber, string hash, string[] keys, string[] args);

    #endregion

    #region PUB/SUB

    Task Publish(string channel, string message);

    /// <summary>
    /// token defaults to default(CancellationToken), which never signals cancellation.
    /// </summary>
    Task Subscribe(string channel, Action<Message> callback, CancellationToken token = default);

    Task<List<string>> GetAllChannels();

    #endregion
}

/// <summary>
/// None is the first member, so default(KeyType) and an unassigned Key.Type are both None.
/// </summary>
public enum KeyType { None, String, List, Set, SortedSet, Hash, Stream, Unknown };
