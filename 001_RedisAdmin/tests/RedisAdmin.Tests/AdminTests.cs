/*
 * Integration tests that drive Admin against live Redis servers, whose hosts, ports, credentials
 * and certificate folder come from environment variables. xUnit builds a new class instance for
 * each test, so every test gets its own Admin connection and its own random key prefix, and
 * Dispose closes that connection afterwards. Most tests write only keys that start with the
 * prefix, which keeps them apart from other tests' keys even in the same database. Tests that
 * change server settings set them back in a finally block, and the subscription test polls with
 * Until until the server shows the state it needs.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using RedisAdmin.Models;
using StackExchange.Redis;
using Xunit;

namespace RedisAdmin.Tests;

/// <summary>
/// Every job against the servers that test.sh starts. One class, so the tests run one at a time
/// and none sees the server settings another one changes.
/// </summary>
public class AdminTests : IDisposable
{
    /// <summary>
    /// Static, so it is read once for all tests; if the variable is unset, Env throws while the
    /// class is first being set up.
    /// </summary>
    private static readonly string Host = Env("REDIS_HOST");
    private readonly Admin admin = new Admin(Host, Port("REDIS_PORT"));
    /// <summary>
    /// 32 hex digits with no dashes, made anew for each instance, so names and patterns built from
    /// it do not match keys left by other tests or earlier runs.
    /// </summary>
    private readonly string prefix = Guid.NewGuid().ToString("N");

    private static string Env(string name) =>
        Environment.GetEnvironmentVariable(name) ?? throw new InvalidOperationException($"{name} is not set: run test.sh");

    private static int Port(string name) => int.Parse(Env(name));

    private static byte[] B(string text) => Encoding.UTF8.GetBytes(text);

    private static string S(byte[] bytes) => Encoding.UTF8.GetString(bytes);

    /// <summary>
    /// Key names are the prefix followed by the given name, in UTF-8; K("s0") is the prefix with s0
    /// on the end.
    /// </summary>
    private byte[] K(string name) => B(prefix + name);

    /// <summary>
    /// Polls up to 100 times with 50 ms pauses, about five seconds, and returns quietly when time
    /// runs out; the assertions after it then fail instead.
    /// </summary>
    private static async Task Until(Func<Task<bool>> done)
    {
        for (int i = 0; i < 100 && !await done(); i++)
        {
            await Task.Delay(50);
        }
    }

    public void Dispose() => admin.Dispose();

    [Fact]
    public async Task Connects_plain_with_an_acl_user_through_sentinel_and_over_tls()
    {
        string tls = Env("REDIS_TLS_DIR");
        // The default connection gives no user or password.
        Assert.Equal("PONG\n", await admin.Execute("ping"));
        using (var user = new Admin(Host, Port("REDIS_PORT"), Env("REDIS_USER"), Env("REDIS_PASSWORD")))
        {
            // ACL WHOAMI echoes the user the connection logged in as, which shows the user and
            // password were sent.
            Assert.Equal(Env("REDIS_USER") + "\n", await user.Execute("acl whoami"));
        }
        // The port in the reply is the data server's, so the sentinel handed over the primary
        // named by REDIS_SERVICE and the command ran there.
        using (var sentinel = new Admin(Host, Port("REDIS_SENTINEL_PORT"), serviceName: Env("REDIS_SERVICE")))
        {
            Assert.Equal($"port\n{Port("REDIS_PORT")}\n", await sentinel.Execute("config get port"));
        }
        // Only the CA is set: the server's certificate is checked and no client certificate is
        // offered.
        var ca = new SslConfig { CaCertPath = Path.Combine(tls, "ca.crt") };
        using (var secure = new Admin(Host, Port("REDIS_TLS_PORT"), sslConfig: ca))
        {
            Assert.Equal("PONG\n", await secure.Execute("ping"));
        }
        // The same config object gains a client certificate for the port that requires one.
        ca.ClientPfxPath = Path.Combine(tls, "client.pfx");
        ca.ClientPfxPassword = Env("REDIS_PFX_PASSWORD");
        using (var mutual = new Admin(Host, Port("REDIS_MTLS_PORT"), sslConfig: ca))
        {
            Assert.Equal("PONG\n", await mutual.Execute("ping"));
        }
    }

    [Fact]
    public void Tls_is_refused_without_the_ca_or_without_a_client_certificate()
    {
        // An empty SslConfig has no CA, and a CA alone is not enough where the server asks for a
        // client certificate; both fail while the constructor connects.
        Assert.Throws<RedisConnectionException>(() => new Admin(Host, Port("REDIS_TLS_PORT"), sslConfig: new SslConfig()));
        var ca = new SslConfig { CaCertPath = Path.Combine(Env("REDIS_TLS_DIR"), "ca.crt") };
        Assert.Throws<RedisConnectionException>(() => new Admin(Host, Port("REDIS_MTLS_PORT"), sslConfig: ca));
    }

    [Fact]
    public async Task Execute_prints_one_item_a_line_and_indents_nested_arrays()
    {
        await admin.Execute($"rpush {prefix} a b");
        Assert.Equal("a\nb\n", await admin.Execute($"lrange {prefix} 0 -1"));
        // Nested array items gain two spaces per level: the outer 1 stays flush, while 2 and 3
        // from the inner table are indented.
        Assert.Equal("1\n  2\n  3\n", await admin.Execute("eval \"return {1,{2,3}}\" 0"));
        // An empty array and a missing key each print their own marker instead of nothing.
        Assert.Equal("(empty array)\n", await admin.Execute($"lrange {prefix}none 0 -1"));
        Assert.Equal("(nil)\n", await admin.Execute($"get {prefix}none"));
    }

    /// <summary>
    /// Each case quotes with one kind of quote that may hold the other kind, or pads with extra
    /// spaces that must not turn into arguments.
    /// </summary>
    [Theory]
    [InlineData("set {0} \"a b\"", "a b")]
    [InlineData("set {0} 'a b'", "a b")]
    [InlineData("set {0} 'say \"hi\"'", "say \"hi\"")]
    [InlineData("set {0} \"it's\"", "it's")]
    [InlineData("  set   {0}   plain  ", "plain")]
    public async Task Execute_keeps_a_quoted_argument_whole(string command, string value)
    {
        Assert.Equal("OK\n", await admin.Execute(string.Format(command, prefix)));
        Assert.Equal(value + "\n", await admin.Execute($"get {prefix}"));
    }

    /// <summary>
    /// An unclosed quote of either kind gives a grammar error, and blank input gives empty output.
    /// </summary>
    [Theory]
    [InlineData("123 abc", "ERR unknown command '123'\n")]
    [InlineData("set k \"a b", "ERR grammatical error\n")]
    [InlineData("set k 'a b", "ERR grammatical error\n")]
    [InlineData("", "")]
    [InlineData("   ", "")]
    public async Task Execute_answers_bad_and_empty_commands_itself(string command, string expected)
    {
        Assert.Equal(expected, await admin.Execute(command));
    }

    [Fact]
    public async Task Slow_log_reads_its_config_and_entries()
    {
        // A threshold of 0 logs every command, so the SET below is sure to appear.
        await admin.Execute("config set slowlog-log-slower-than 0");
        try
        {
            await admin.Execute($"set {prefix} \"a b\"");
            // The second figure is the threshold just set; the first is the log length limit the
            // server runs with.
            Assert.Equal((128L, 0L), await admin.GetSlowLogConfig());
            var log = (await admin.GetSlowLogs(10)).First(l => l.Command.Contains(prefix));
            // The log shows the command name upper-cased and the argument holding a space wrapped
            // in single quotes.
            Assert.Equal($"SET {prefix} 'a b'", log.Command);
            Assert.True(log.Id > 0 && log.UnixTimestamp > 0 && log.ExecTime >= 0);
            // The tests reach the server over loopback, so the client address begins with
            // 127.0.0.1.
            Assert.StartsWith("127.0.0.1:", log.ClientHost);
        }
        finally
        {
            // Puts the threshold back so later tests don't fill the slow log.
            await admin.Execute("config set slowlog-log-slower-than 10000");
        }
    }

    [Fact]
    public void Overview_gives_the_running_servers_figures()
    {
        // A key in database 3 makes that database show up in the TotalKey() map.
        admin.SetString(3, K("k"), B("v"));
        var server = admin.ServerInfo().Single(g => g.Key == "Server");
        Assert.Equal(server.Single(kv => kv.Key == "redis_version").Value, admin.Version().ToString());
        Assert.Equal("standalone", admin.RedisMode());
        Assert.Equal(16, admin.Databases());
        // TotalKey() maps database number to key count; no test here writes to database 4, so it
        // has no entry.
        Assert.Equal(admin.TotalKey(3), admin.TotalKey()[3]);
        Assert.DoesNotContain(4, admin.TotalKey().Keys);
    }

    [Fact]
    public void Key_paging_returns_every_key_once_with_its_type_over_several_batches()
    {
        // Six types times five keys makes 30 keys; at 10 per call the scan needs more than one
        // page.
        const int db = 5;
        var made = new Dictionary<string, KeyType>();
        for (int i = 0; i < 5; i++)
        {
            admin.SetString(db, K("s" + i), B("v"));
            admin.AddList(db, K("l" + i), B("v"));
            admin.AddSet(db, K("t" + i), B("v"));
            admin.AddSortedSet(db, K("z" + i), B("v"));
            admin.SetHash(db, K("h" + i), B("f"), B("v"));
            admin.AddStream(db, K("x" + i));
            foreach (var (name, type) in new[] { ("s", KeyType.String), ("l", KeyType.List), ("t", KeyType.Set), ("z", KeyType.SortedSet), ("h", KeyType.Hash), ("x", KeyType.Stream) })
            {
                made[prefix + name + i] = type;
            }
        }
        var keys = new List<Key>();
        long cursor = 0;
        int pages = 0;
        do
        {
            // PageKey appends to keys and returns the next cursor, -1 once the scan is done; the
            // loop hands that cursor back until then.
            cursor = admin.PageKey(db, cursor, 10, keys, prefix + "*");
            pages++;
        }
        while (cursor != -1);
        Assert.True(pages > 1);
        // Sorting both sides compares the name and type pairs whatever order the scan returned
        // them in; a duplicate or missing key fails.
        Assert.Equal(made.OrderBy(k => k.Key), keys.Select(k => KeyValuePair.Create(S(k.Name), k.Type)).OrderBy(k => k.Key));
        Assert.Equal(30, admin.TotalKey(db, prefix + "*", false));
        // Only the five string keys, s0 to s4, match the prefix plus s*.
        Assert.Equal(5, admin.TotalKey(db, prefix + "s*", false));
        Assert.True(admin.KeyExist(db, K("s0")));
        // Keys in database 5 are not visible from database 0.
        Assert.False(admin.KeyExist(0, K("s0")));

        var sample = new List<Key> { new Key { Name = K("s0") }, new Key { Name = K("h0") } };
        // The long value under the same name in database 0 lets the next check tell whether
        // KeysEncoding reads database 5, where s0 still holds the short v.
        admin.SetString(0, K("s0"), B(new string('v', 100)));
        Assert.Equal(new[] { "embstr", "listpack" }, admin.KeysEncoding(db, sample));
        // EvalLua returns MEMORY USAGE as printed text ending in a newline, so each KeySize figure
        // gets one added for the comparison.
        var usage = sample.Select(k => admin.EvalLua(db, "return redis.call('memory', 'usage', KEYS[1])", new[] { S(k.Name) }, null));
        Assert.Equal(usage, admin.KeySize(db, sample).Select(size => size + "\n"));
    }

    [Fact]
    public void Cluster_paging_returns_every_key_of_every_primary_once_with_its_endpoint()
    {
        // This port leads to a cluster, which Admin detects, as RedisMode shows.
        using var cluster = new Admin(Host, Port("REDIS_CLUSTER_PORT"));
        Assert.Equal("cluster", cluster.RedisMode());
        // 40 keys spread over the hash slots; the checks below expect all three primaries to hold
        // some of them.
        var names = Enumerable.Range(0, 40).Select(i => prefix + i).ToList();
        names.ForEach(name => cluster.SetString(0, B(name), B("v")));
        var keys = new List<Key>();
        // A null cursor map starts a fresh scan on every primary; each call returns one cursor per
        // endpoint, -1 where that primary is done, and the loop ends when all are -1.
        Dictionary<EndPoint, long> cursors = null;
        do
        {
            cursors = cluster.PageKeyCluster(cursors, 5, keys, prefix + "*");
        }
        while (cursors.Values.Any(c => c != -1));
        Assert.Equal(names.Order(), keys.Select(k => S(k.Name)).Order());
        // EndPointIndex is the position of the key's endpoint among the endpoints sorted by their
        // text.
        var endPoints = cursors.Keys.Select(e => e.ToString()).Order().ToList();
        Assert.Equal(3, endPoints.Count);
        Assert.All(keys, k => Assert.Equal(endPoints[k.EndPointIndex], k.EndPoint));
        Assert.Equal(3, keys.Select(k => k.EndPoint).Distinct().Count());
        Assert.Equal(40, cluster.TotalKeyCluster(prefix + "*", false));
    }

    [Fact]
    public void Keys_are_renamed_deleted_and_given_a_ttl()
    {
        admin.SetString(0, K("a"), B("v"));
        admin.RenameKey(0, K("a"), K("b"));
        Assert.False(admin.KeyExist(0, K("a")));
        admin.SetTtl(0, K("b"), 100);
        // GetTtl counts whole seconds, so 99 allows for a second passing since the TTL was set.
        Assert.InRange(admin.GetTtl(0, K("b")), 99, 100);
        // A TTL of -1 removes the expiry, and GetTtl then reports -1.
        admin.SetTtl(0, K("b"), -1);
        Assert.Equal(-1, admin.GetTtl(0, K("b")));
        admin.DeleteKey(0, new List<byte[]> { K("b") });
        Assert.False(admin.KeyExist(0, K("b")));
    }

    [Fact]
    public void Strings_round_trip_binary_bytes()
    {
        // A NUL, line breaks and bytes that are not valid UTF-8 on their own check that bytes are
        // stored exactly as given.
        byte[] key = { 0, 255, 32 }, value = { 0, 255, 10, 13, 128 };
        admin.SetString(0, key, value);
        Assert.Equal(value, admin.GetString(0, key));
    }

    [Fact]
    public void Hash_fields_are_paged_read_renamed_and_deleted()
    {
        var key = K("h");
        // 200 fields read 50 at a time take several calls.
        for (int i = 0; i < 200; i++)
        {
            admin.SetHash(0, key, B("f" + i), B("v" + i));
        }
        var items = new List<HashItem>();
        long cursor = 0;
        do
        {
            cursor = admin.PageHashKey(0, key, cursor, 50, items);
        }
        while (cursor != -1);
        // Distinct, because a hash scan may return a field more than once.
        Assert.Equal(200, items.Select(i => S(i.Name)).Distinct().Count());
        // Field f37 must hold v37: the value is v followed by the field name without its first
        // character.
        Assert.All(items, i => Assert.Equal("v" + S(i.Name)[1..], S(i.Value)));
        Assert.Equal(200, admin.TotalHashKey(0, key));
        // The pattern f1? matches f10 to f19, ten fields; f1 itself has no character for the ?.
        Assert.Equal(10, admin.TotalHashKey(0, key, "f1?", false));
        admin.RenameHashKey(0, key, B("f1"), B("g1"));
        Assert.False(admin.HashKeyExist(0, key, B("f1")));
        Assert.Equal(B("v1"), admin.GetHashItem(0, key, B("g1")));
        admin.DeleteHashKey(0, key, B("g1"));
        Assert.False(admin.HashKeyExist(0, key, B("g1")));
    }

    [Fact]
    public void List_items_are_paged_by_index_pushed_set_and_deleted()
    {
        var key = K("l");
        // Both default pushes go to the head, so a ends up before b; passing false adds c at the
        // tail, giving a, b, c.
        admin.AddList(0, key, B("b"));
        admin.AddList(0, key, B("a"));
        admin.AddList(0, key, B("c"), false);
        var items = new List<ListItem>();
        // PageList returns the next start index: 2 after the first two items, -1 once the list is
        // used up.
        Assert.Equal(2, admin.PageList(0, key, 0, 2, items));
        Assert.Equal(-1, admin.PageList(0, key, 2, 2, items));
        Assert.Equal(new[] { "0a", "1b", "2c" }, items.Select(i => i.Index + S(i.Value)));
        // Index 1 becomes x and removing index 0 drops a, leaving x and c with indexes counted
        // again from 0.
        admin.ModifyListItem(0, key, 1, B("x"));
        admin.DeleteListItem(0, key, 0);
        items.Clear();
        admin.PageList(0, key, 0, 10, items);
        Assert.Equal(new[] { "0x", "1c" }, items.Select(i => i.Index + S(i.Value)));
        Assert.Equal(2, admin.TotalList(0, key));
    }

    [Fact]
    public void Set_members_match_exactly_and_modify_refuses_an_existing_value()
    {
        var key = K("t");
        Assert.True(admin.AddSet(0, key, B("ab")));
        // Adding a member that is already there returns false.
        Assert.False(admin.AddSet(0, key, B("ab")));
        // a* is taken literally here, not as a pattern, so it does not match ab.
        Assert.False(admin.SetItemExist(0, key, B("a*")));
        Assert.True(admin.SetItemExist(0, key, B("ab")));
        admin.AddSet(0, key, B("cd"));
        // Renaming ab to cd is refused because cd is already a member; e* is then stored as
        // written.
        Assert.False(admin.ModifySetItem(0, key, B("ab"), B("cd")));
        Assert.True(admin.ModifySetItem(0, key, B("ab"), B("e*")));
        var items = new List<SetItem>();
        Assert.Equal(-1, admin.PageSet(0, key, 0, 10, items));
        Assert.Equal(new[] { "cd", "e*" }, items.Select(i => S(i.Value)).Order());
        admin.DeleteSetItem(0, key, B("cd"));
        Assert.Equal(1, admin.TotalSet(0, key));
        // With a pattern TotalSet matches globs; after cd is deleted only e* is left, so c* counts
        // 0.
        Assert.Equal(0, admin.TotalSet(0, key, "c*", false));
    }

    [Fact]
    public async Task Sorted_set_members_keep_scores_and_geo_members_get_coordinates()
    {
        var key = K("z");
        // GEOADD puts Palermo into the same sorted set, scored by its encoded position.
        await admin.Execute($"geoadd {prefix}z 13.361389 38.115556 Palermo");
        Assert.True(admin.AddSortedSet(0, key, B("ab"), 2));
        Assert.False(admin.ZSetItemExist(0, key, B("a*")));
        Assert.True(admin.ZSetItemExist(0, key, B("ab")));
        Assert.True(admin.ModifySortedSetItem(0, key, B("ab"), B("a*")));
        // Renaming onto a member that exists, here Palermo, is refused.
        Assert.False(admin.ModifySortedSetItem(0, key, B("a*"), B("Palermo")));
        admin.ModifyScore(0, key, B("a*"), 5);
        var items = new List<SortedSetItem>();
        // loadLonLat fills Lon and Lat; the geo encoding returns positions slightly rounded, hence
        // only 4 decimal places in the checks.
        Assert.Equal(-1, admin.PageSortedSet(0, key, 0, 10, items, loadLonLat: true));
        Assert.Equal(5, items.Single(i => S(i.Value) == "a*").Score);
        var palermo = items.Single(i => S(i.Value) == "Palermo");
        Assert.Equal(13.361389, palermo.Lon.Value, 4);
        Assert.Equal(38.115556, palermo.Lat.Value, 4);
        admin.DeleteSortedSetItem(0, key, B("a*"));
        Assert.Equal(1, admin.TotalSortedSet(0, key));
        Assert.Equal(0, admin.TotalSortedSet(0, key, "a*", false));
    }

    [Fact]
    public void Stream_pages_go_on_after_the_last_id()
    {
        var key = K("x");
        // With no fields given, AddStream writes field1 and field2, as the check on page[0] shows,
        // and returns the id the server chose.
        var first = admin.AddStream(0, key);
        // These ids have a millisecond part above any current clock, so they sort after the
        // automatic one.
        admin.AddStream(0, key, new Dictionary<string, object> { ["n"] = 2 }, "9999999999999-1");
        admin.AddStream(0, key, new Dictionary<string, object> { ["n"] = 3 }, "9999999999999-2");
        Assert.Equal(3, admin.TotalStreamItems(0, key));
        var page = new List<StreamItem>();
        // PageStream returns the last id it read; with a count of 2 from the start that is the
        // second entry.
        Assert.Equal("9999999999999-1", admin.PageStream(0, key, "-", 2, page));
        Assert.Equal(first, page[0].Id);
        Assert.Equal("{\"field1\":\"value1\",\"field2\":\"value2\"}", page[0].Value);
        var next = new List<StreamItem>();
        // A leading ( makes the start exclusive, so this page begins after 9999999999999-1 and
        // holds only the third entry, whose number 3 comes back as a JSON string.
        Assert.Equal("9999999999999-2", admin.PageStream(0, key, "(9999999999999-1", 2, next));
        Assert.Equal("{\"n\":\"3\"}", next.Single().Value);
        Assert.True(admin.StreamItemExist(0, key, first));
        admin.DeleteStreamItem(0, key, first);
        Assert.False(admin.StreamItemExist(0, key, first));
    }

    [Fact]
    public async Task Scripts_run_by_body_and_by_the_hash_that_ScriptLoad_returns()
    {
        // KEYS and ARGV are filled from the key and argument arrays in order.
        Assert.Equal("OK\n", admin.EvalLua(0, "return redis.call('set', KEYS[1], ARGV[1])", new[] { prefix }, new[] { "v" }));
        Assert.Equal("v\n", admin.EvalLua(0, "return redis.call('get', KEYS[1])", new[] { prefix }, null));
        string hash = admin.ScriptLoad("return 'hi'");
        Assert.Equal("1\n", admin.ScriptExists(hash));
        Assert.Equal("hi\n", admin.EvalSha(0, hash, null, null));
        // After SCRIPT FLUSH the hash is no longer known.
        Assert.Equal("OK\n", admin.ScriptFlush());
        Assert.Equal("0\n", admin.ScriptExists(hash));

        // Lowers how long a script may run before the server answers others with BUSY and accepts
        // SCRIPT KILL.
        await admin.Execute("config set busy-reply-threshold 100");
        try
        {
            // The endless script holds the connection that runs it, so it runs on a second Admin
            // while this one sends the kill.
            using var other = new Admin(Host, Port("REDIS_PORT"));
            var busy = Task.Run(() => other.EvalLua(0, "while true do end", null, null));
            // 300 ms is past the 100 ms threshold, so the script can be killed by then.
            await Task.Delay(300);
            Assert.Equal("OK\n", admin.ScriptKill());
            // The killed script's call ends with a server error.
            await Assert.ThrowsAsync<RedisServerException>(() => busy);
        }
        finally
        {
            await admin.Execute("config set busy-reply-threshold 5000");
        }
    }

    [Fact]
    public async Task Cancelling_one_subscription_leaves_the_others_receiving()
    {
        string ch1 = prefix + "1", ch2 = prefix + "2";
        var got = new ConcurrentQueue<string>();
        using var stop1 = new CancellationTokenSource();
        using var stop2 = new CancellationTokenSource();
        var sub1 = admin.Subscribe(ch1, m => got.Enqueue(m.Channel + ":" + S(m.Value)), stop1.Token);
        var sub2 = admin.Subscribe(ch2, m => got.Enqueue(m.Channel + ":" + S(m.Value)), stop2.Token);
        // Pub/sub keeps no messages, so publishing waits until the server lists both channels as
        // subscribed.
        await Until(async () => (await admin.GetAllChannels()).Intersect(new[] { ch1, ch2 }).Count() == 2);
        await admin.Publish(ch1, "a");
        await admin.Publish(ch2, "b");
        await Until(() => Task.FromResult(got.Count == 2));
        stop1.Cancel();
        // Awaiting the task lets the cancelled subscription finish unsubscribing before the
        // channel list is checked.
        await sub1;
        Assert.DoesNotContain(ch1, await admin.GetAllChannels());
        await admin.Publish(ch2, "c");
        await Until(() => Task.FromResult(got.Count == 3));
        // Order() sorts, since the two subscriptions may deliver in either order; ch1 gets nothing
        // after its cancel.
        Assert.Equal(new[] { ch1 + ":a", ch2 + ":b", ch2 + ":c" }, got.Order());
        stop2.Cancel();
        await sub2;
    }
}
