/*
 * Wraps one StackExchange.Redis connection, opened in the constructor with admin commands enabled,
 * and exposes reads, counts, paging, edits, Lua scripting and pub/sub over it. Server-level calls
 * pick a target the same way: with a sentinel service name, the first connected primary; otherwise
 * the configured host and port. Free-text commands pass through _execute, which splits the text
 * into arguments while honouring quotes and sends them raw. GetRedisResultContent turns the
 * replies into indented text. The numeric paging methods append into a list the caller owns and
 * return the next cursor, or -1 when the data is exhausted. Dispose closes the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RedisAdmin.Models;
using StackExchange.Redis;

namespace RedisAdmin
{
    /// <summary>
    /// Each instance owns one multiplexer for its whole life and every method goes through it. The
    /// data methods take the database number on each call instead of relying on the default set
    /// when connecting.
    /// </summary>
    public class Admin : IAdmin, IDisposable
    {
        /// <summary>
        /// Host and port exactly as given to the constructor. They pick the server for server-level
        /// commands when no service name is set.
        /// </summary>
        private readonly String _host;
        private readonly Int32 _port;
        /// <summary>
        /// Stays null unless a non-blank service name was supplied. When it is set, server-level
        /// calls use MasterEndPoint instead of host and port.
        /// </summary>
        private readonly String _serviceName;
        /// <summary>
        /// Created once in the constructor, shared by every method and closed by Dispose.
        /// </summary>
        private readonly ConnectionMultiplexer _redis;

        private EndPoint MasterEndPoint
        {
            // Walks the endpoints in the order GetEndPoints gives and returns the first one that
            // is connected and not a replica. It returns null when none qualifies, for example
            // while no connected primary is known.
            get
            {
                foreach (var endpoint in _redis.GetEndPoints())
                {
                    IServer server = _redis.GetServer(endpoint);
                    if (server.IsConnected && !server.IsReplica)
                    {
                        return endpoint;
                    }
                }
                return null;
            }
        }

        private List<EndPoint> MasterEndPoints
        {
            // Unlike MasterEndPoint, this collects every connected non-replica endpoint. A new
            // list is built on each read, so callers such as PageKeyCluster may sort it without
            // touching shared state.
            get
            {
                List<EndPoint> masterEndPoints = new List<EndPoint>();
                foreach (var endpoint in _redis.GetEndPoints())
                {
                    IServer server = _redis.GetServer(endpoint);
                    if (server.IsConnected && !server.IsReplica)
                    {
                        masterEndPoints.Add(endpoint);
                    }
                }
                return masterEndPoints;
            }
        }

        public Admin(String host, Int32 port, String username = null, String password = null, string serviceName=null, Int32 databaseNumber = 0, SslConfig sslConfig = null)
        {
            _host = host;
            _port = port;

            // The options start from a single host:port endpoint, and every later setting is
            // applied on top before connecting.
            ConfigurationOptions configurationOptions = ConfigurationOptions.Parse(string.Format("{0}:{1}", host, port));

            // An empty user name or password is left unset. A password given without a user name
            // is sent alone, which the server applies to its default user.
            if (!string.IsNullOrEmpty(username))
            {
                configurationOptions.User = username;
            }

            if (!string.IsNullOrEmpty(password))
            {
                configurationOptions.Password = password;
            }

            // A service name makes the library treat the endpoint as a sentinel and resolve the
            // primary through it. It is also recorded so that server-level calls switch to
            // MasterEndPoint.
            if (!string.IsNullOrWhiteSpace(serviceName))
            {
                configurationOptions.ServiceName = serviceName;
                _serviceName = serviceName;
            }
            // Admin mode is needed for the server-level commands used below, such as INFO and
            // CONFIG GET, which the library otherwise refuses.
            configurationOptions.AllowAdmin = true;

            if (sslConfig!=null)
            {
                configurationOptions.Ssl=true;
                // None lets the platform pick the protocol. Validation accepts only certificates
                // that have no policy errors, or, with a CA file, those that CA issued.
                configurationOptions.SslProtocols = SslProtocols.None; 
                configurationOptions.CertificateValidation += (sender,certificate,chain,errors)=>
                {
                    return errors == SslPolicyErrors.None;
                };
                if (!string.IsNullOrWhiteSpace(sslConfig.CaCertPath))
                {
                    configurationOptions.TrustIssuer(sslConfig.CaCertPath);
                }
                
                // A client certificate is offered only when a PFX path is configured. Otherwise
                // the TLS handshake runs with server validation alone.
                if (!string.IsNullOrWhiteSpace(sslConfig.ClientPfxPath))
                {
                    configurationOptions.CertificateSelection += (sender,targetHost,certificates,certificate,issuers)=>
                    {
                        // The PFX file is read again each time the library asks for a certificate.
                        // A blank password opens the file without one.
                        if(!string.IsNullOrWhiteSpace(sslConfig.ClientPfxPassword))
                        {
                            return new X509Certificate2(sslConfig.ClientPfxPath, sslConfig.ClientPfxPassword);
                        }else
                        {
                            return new X509Certificate2(sslConfig.ClientPfxPath);
                        }
                    };
                }
            }
            // Synchronous round trips wait up to 10000 ms and asynchronous ones up to 20000 ms.
            // Each batch fetched by the synchronous scans and counts below is held to the
            // 10-second limit.
            configurationOptions.SyncTimeout = 10000;
            configurationOptions.AsyncTimeout = 20000;
            // Only calls that do not name a database use this default. The data methods here pass
            // their own number to GetDatabase.
            configurationOptions.DefaultDatabase = databaseNumber;
            // Connect is synchronous, so the constructor blocks while the connection is set up and
            // can throw if it cannot be established.
            _redis = ConnectionMultiplexer.Connect(configurationOptions);
        }

        public byte[] GetString(Int32 dbNumber, byte[] key)
        {
            // A missing key yields a null value, which casts to a null array, so callers get null
            // rather than an empty array.
            return (byte[])_redis.GetDatabase(dbNumber).StringGet(key);
        }

        public byte[] GetHashItem(Int32 dbNumber, byte[] key, byte[] hashKey)
        {
            // The result is likewise null when either the key or the field is absent.
            return (byte[])_redis.GetDatabase(dbNumber).HashGet(key, hashKey);
        }

        /// <summary>
        /// execute any command
        /// </summary>
        public async Task<String> Execute(String command)
        {
            // Errors made by the parser, such as unbalanced quotes or a numeric command name, come
            // back as error-type results and are formatted like any other reply instead of being
            // thrown.
            StringBuilder sb = new StringBuilder();
            RedisResult redisResult = await _execute(command);
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }            
            return sb.ToString();
        }

        private Task<RedisResult> _execute(String command)
        {
            // A null or empty command skips parsing. A command of only spaces trims to empty,
            // yields no tokens and also ends with the null result at the bottom.
            if (!string.IsNullOrEmpty(command))
            {
                IServer server;
                // This server choice matches the other server-level methods: the primary found
                // through the sentinel when a service name is set, otherwise the configured host
                // and port.
                if (!string.IsNullOrEmpty(this._serviceName))
                {
                    server = this._redis.GetServer(MasterEndPoint);
                }
                else
                {
                    server = this._redis.GetServer(this._host, this._port);
                }
            
            
                /////////////////////////////////////////////////
                //parse 
                command = command.Trim();
                var parts = new List<string>();
                var singleQuotes = 0; // if singleQuotes is odd, we're inside single-quotes
                var doubleQuotes = 0; // if doubleQuotes is odd, we're inside double-quotes
                var start = 0; // start of the current token
                // A token ends at a space outside quotes or at the last character, and a quoted
                // span becomes one token that still includes its quotes. Trace for set "a b" c:
                // the space at index 3 emits set, the quotes at 4 and 8 emit "a b", the space at 9
                // finds nothing left after skipping, and the last character emits c.
                for (int i = 0; i < command.Length; ++i)
                { // current character is command[i], and parsed tokens have so far consumed command[0..i)
                    if (command[i] == '\"')
                    {
                        // A double quote is counted only outside single quotes, so in 'say "hi"'
                        // the inner double quotes stay as text; the single-quote branch below
                        // applies the same rule the other way. An even count means the span just
                        // closed, and the whole span from the opening quote is added, quotes
                        // included.
                        if ((singleQuotes % 2) == 0)
                        { // count quotes
                            doubleQuotes++;
                            if ((doubleQuotes % 2) == 0)
                                parts.Add(command.Substring(start, i - start + 1));
                            // start moves onto the quote itself. The skip loop below steps past it
                            // and any spaces before the next bare token begins.
                            start = i; // start a new token
                        }
                    }
                    else if (command[i] == '\'')
                    {
                        if ((doubleQuotes % 2) == 0)
                        {
                            singleQuotes++;
                            if ((singleQuotes % 2) == 0)
                                parts.Add(command.Substring(start, i - start + 1));
                            start = i;
                        }
                    }
                    else if (command[i] == ' ' || i == command.Length - 1)
                    {
                        // Before a bare token is cut, leading spaces and leftover quote characters
                        // are skipped. When that skip passes the current index, as at the space
                        // right after a closing quote, no token is added.
                        if ((singleQuotes % 2) == 0 && (doubleQuotes % 2) == 0)
                        { // if we're not in quotes (left or right)
                            while (start < command.Length && (command[start] == ' ' || command[start] == '\'' || command[start] == '\"'))
                            {
                                ++start;
                            }
                            if (i - start >= 0)
                            {
                                if (command[start] == ' ') continue;
                                // At the last character the token includes that character; at a
                                // space the space is left out. In get k, the final k is kept by
                                // the extra length of one.
                                if (i == command.Length - 1)
                                {
                                    parts.Add(command.Substring(start, i - start + 1));
                                }
                                else
                                {
                                    parts.Add(command.Substring(start, i - start));
                                }
                                start = i;
                            }
                        }
                    }
                }

                // An odd count means a quote was opened and never closed. The command is rejected
                // locally with an error result and nothing is sent.
                if ((singleQuotes % 2) != 0 || (doubleQuotes % 2) != 0)
                { // if we're still inside one type of quote in the end
                    return Task.FromResult(RedisResult.Create(new RedisValue("ERR grammatical error"), ResultType.Error));
                }
                if (parts.Count > 0)
                {
                    string cmd = parts[0];
                    string[] args = new String[parts.Count - 1];
                    for (int i = 1; i < parts.Count; ++i)
                    {
                        // Surrounding quotes are stripped only from arguments, never from the
                        // command name. A bare "" becomes an empty argument.
                        if (parts[i].StartsWith("\"") && parts[i].EndsWith("\""))
                        {
                            args[i - 1] = parts[i].Substring(1, parts[i].Length - 2);
                        }
                        else if (parts[i].StartsWith("\'") && parts[i].EndsWith("\'"))
                        {
                            args[i - 1] = parts[i].Substring(1, parts[i].Length - 2);
                        }
                        else
                        {
                            args[i - 1] = parts[i];
                        }
                    }
                    //parse 
                    /////////////////////////////////////////////////////////
                    try
                    {
                        long longValue ;

                        // A first token that parses as a whole number is answered locally with an
                        // unknown-command error and not sent. For example, 123 foo gives ERR
                        // unknown command '123'.
                        if (long.TryParse(cmd, out longValue))
                        {
                            return  Task.FromResult(RedisResult.Create(new RedisValue($"ERR unknown command '{cmd}'"), ResultType.Error));
                        }
                        // Arguments go as separate strings, so a quoted token with spaces stays
                        // one argument. The try only covers exceptions thrown while issuing the
                        // call; failures reported later through the returned task reach whoever
                        // awaits it.
                        return server.ExecuteAsync(cmd, args);
                    }
                    catch (Exception e)
                    {
                        return  Task.FromResult(RedisResult.Create(new RedisValue(e.Message), ResultType.Error));
                    }
                }
            }
            // An empty command gives a task holding null, for which Execute and the script helpers
            // print nothing.
            return Task.FromResult<RedisResult>(null);
        }

        private static void GetRedisResultContent(RedisResult redisResult, StringBuilder res, int tabCount = -1)
        {
            // Arrays recurse one indent level deeper. tabCount starts at -1, so items of the
            // top-level array get no indent and each nested array adds two spaces. For example, a
            // reply [a, [b, c]] prints a, then b and c each indented by two spaces.
            if (redisResult.Resp2Type == ResultType.MultiBulk)
            {
                RedisResult[] redisResults = (RedisResult[])redisResult;
                if (redisResults != null && redisResults.Length > 0)
                {
                    // This increments only this call's copy of tabCount, so sibling items at the
                    // same level share one indent.
                    tabCount++;
                    foreach (RedisResult item in redisResults)
                    {
                        GetRedisResultContent(item, res, tabCount);
                    }
                }
                else
                {
                    // An empty or null array prints its marker at the caller's indent. At top
                    // level tabCount is -1, so no spaces are added.
                    for (int i = 0; i < tabCount; i++)
                    {
                        res.Append("  ");
                    }
                    res.Append("(empty array)\n");
                }
            }
            else
            {
                for (int i = 0; i < tabCount; i++)
                {
                    res.Append("  ");
                }

                // Null scalars print (nil). Other scalars, error replies included, print through
                // the result's string form, one per line.
                if (!redisResult.IsNull)
                {
                    res.Append($"{redisResult}\n");
                }
                else
                {
                    res.Append("(nil)\n");
                }
            }
        }

        public async Task<(long SlowLogMaxLen, long SlowLogLogSlowerThan)> GetSlowLogConfig()
        {
            // Both values stay -1 when a reply is not a two-element array, for instance when
            // CONFIG GET is refused. The second query runs only after the first one succeeds.
            long slowLogMaxLen = -1;
            long slowLogLogSlowerThan = -1;
            RedisResult redisResult = await _execute("CONFIG GET slowlog-max-len");
            if (redisResult.Resp2Type == ResultType.MultiBulk)
            {
                RedisResult[] maxLenReply = (RedisResult[])redisResult;
                if (maxLenReply != null && maxLenReply.Length == 2)
                {
                    // CONFIG GET replies with a name/value pair, so index 1 holds the number as
                    // text and the cast parses it. A reply of slowlog-max-len and 128 gives 128.
                    slowLogMaxLen = (long)maxLenReply[1];
                    RedisResult slowerThanResult = await _execute("CONFIG GET slowlog-log-slower-than");
                    if (slowerThanResult.Resp2Type == ResultType.MultiBulk)
                    {
                        RedisResult[] slowerThanReply = (RedisResult[])slowerThanResult;
                        if (slowerThanReply != null && slowerThanReply.Length == 2)
                        {
                            slowLogLogSlowerThan = (long)slowerThanReply[1];

                        }
                    }
                }
            }
            return (slowLogMaxLen, slowLogLogSlowerThan);
        }

        public async Task<List<SlowLog>> GetSlowLogs(Int32 count = 0)
        {
            List<SlowLog> slowLogs = new List<SlowLog>();
            // Without a count, the server returns its own default number of entries. A positive
            // count is appended as the SLOWLOG GET argument.
            string command = count <= 0 ? "slowlog get" : $"slowlog get {count}";

            RedisResult redisResult = await _execute(command);
            if (redisResult!=null)
            {
                if (redisResult.Resp2Type == ResultType.MultiBulk)
                {
                    RedisResult[] logs = (RedisResult[])redisResult;
                    if (logs != null)
                    {
                        foreach (RedisResult log in logs)
                        {
                            if (log.Resp2Type == ResultType.MultiBulk)
                            {
                                RedisResult[] fields = (RedisResult[])log;
                                if (fields != null)
                                {
                                    // Entry fields are positional: id, start time in Unix seconds,
                                    // duration in microseconds, the argument array, then client
                                    // address and name when present. The seconds are multiplied by
                                    // 1000 to give milliseconds, so 5 becomes 5000.
                                    SlowLog slowLog = new SlowLog
                                    {
                                        Id = (long)fields[0],
                                        UnixTimestamp = (long)fields[1] * 1000,
                                        ExecTime = (long)fields[2],
                                    };

                                    StringBuilder cmd = new StringBuilder();
                                    if (fields[3].Resp2Type == ResultType.MultiBulk)
                                    {
                                        RedisResult[] commandArgs = (RedisResult[])fields[3];
                                        if (commandArgs != null)
                                        {
                                            foreach (RedisResult arg in commandArgs)
                                            {
                                                string str = $"{arg}";
                                                // Arguments containing spaces are wrapped in single
                                                // quotes, so the joined text splits back into the
                                                // same arguments under _execute's tokenizer. SET, a
                                                // b, 1 becomes SET 'a b' 1.
                                                if (str.Contains(" "))
                                                {
                                                    cmd.Append("'" + str + "' ");
                                                }
                                                else
                                                {
                                                    cmd.Append(str + " ");
                                                }
                                            }
                                        }
                                    }

                                    slowLog.Command = cmd.ToString().Trim();
                                    // Four-field entries carry no client data. The address and
                                    // name are read only when the reply includes them.
                                    if (fields.Length >= 5)
                                    {
                                        slowLog.ClientHost = (string)fields[4];
                                    }

                                    if (fields.Length >= 6)
                                    {
                                        slowLog.ClientName = (string)fields[5];
                                    }

                                    slowLogs.Add(slowLog);
                                }
                            }
                        }
                    }
                }
            }
            
            return slowLogs;
        }

        public IGrouping<string, KeyValuePair<string, string>>[] ServerInfo(String section = null)
        {
            IServer server;
            if (!string.IsNullOrEmpty(this._serviceName))
            {
                server = this._redis.GetServer(MasterEndPoint);
            }
            else
            {
                server = this._redis.GetServer(this._host, this._port);
            }
            // An empty or null section asks for the server's default INFO output. Otherwise only
            // the named section comes back, grouped under its header.
            if (String.IsNullOrEmpty(section))
            {
                return server.Info();
            }
            return server.Info(section);
        }

        public Int64 GetTtl(Int32 dbNumber, byte[] key)
        {
            // The TTL is null both when the key is missing and when it has no expiry. Both cases
            // map to -1.
            TimeSpan? ttl = _redis.GetDatabase(dbNumber).KeyTimeToLive(key);
            if (ttl.HasValue)
            {
                // TotalSeconds is rounded to the nearest whole second, with ties going to even, so
                // 2.5 s reads as 2 and 3.5 s as 4.
                return Convert.ToInt64(ttl.Value.TotalSeconds);
            }
            else
            {
                return -1;
            }
        }

        public void SetTtl(Int32 dbNumber, byte[] key, Int64 ttl)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // Any ttl from 0 upward sets an expiry in seconds, 0 included. A ttl of -1 or below
            // removes the expiry and keeps the key.
            if (ttl > -1)
            {
                idb.KeyExpire(key, TimeSpan.FromSeconds(ttl));
            }
            else
            {
                idb.KeyPersist(key);
            }
        }

        /// <summary>
        /// Returns the number of databases the server has.
        /// </summary>
        public Int32 Databases()
        {
            try
            {
                // This blocks on the asynchronous call through Result. A reply pair of databases
                // and 16 gives 16 from index 1.
                RedisResult redisResult = _execute("CONFIG GET databases").Result;
                if (redisResult.Resp2Type == ResultType.MultiBulk)
                {
                    RedisResult[] rs = (RedisResult[])redisResult;
                    if (rs != null && redisResult.Length > 0)
                    {
                        return (Int32)rs[1];
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception or unexpected reply, such as a refused CONFIG command or a reply too
            // short to have index 1, falls back to 16.
            return 16;
        }

        public List<Int64> KeySize(Int32 dbNumber, List<Key> keys)
        {
            List<Int64> result = new List<long>();
            IDatabase idb = _redis.GetDatabase(dbNumber);
            
            foreach (var key in keys)
            {
                // One MEMORY USAGE round trip is made per key, one after another. Results stay
                // index-aligned with keys, and an error-type reply stores -1 in that slot.
                RedisResult redisResult = idb.Execute("MEMORY", "USAGE", key.Name);

                if (redisResult.Resp2Type != ResultType.Error)
                {
                    result.Add((long)redisResult);
                }
                else
                {
                    result.Add(-1);
                }
            }
            
            return result;
        }
        
        public List<String> KeysEncoding(Int32 dbNumber, List<Key> keys)
        {
            List<String> result = new List<String>();
            IDatabase idb = _redis.GetDatabase(dbNumber);
            
            foreach (var key in keys)
            {
                // OBJECT ENCODING is queried for each key in order. An error-type reply stores its
                // text in place of an encoding name, so the list stays aligned with keys.
                RedisResult redisResult = idb.Execute("OBJECT", "ENCODING", key.Name);

                if (redisResult.Resp2Type != ResultType.Error)
                {
                    result.Add((string)redisResult);
                }
                else
                {
                    result.Add(redisResult.ToString());
                }
            }
            
            return result;
        }
        
        public System.Version Version()
        {
            IServer server;
            if (!string.IsNullOrEmpty(this._serviceName))
            {
                server = this._redis.GetServer(MasterEndPoint);
            }
            else
            {
                server = this._redis.GetServer(this._host, this._port);
            }
            return server.Version;
        }
        
        public String RedisMode()
        {
            // Only the Server section is read, and redis_mode is taken lowercased, e.g. cluster or
            // sentinel. A server that does not report it leaves the default of standalone.
            var info = this.ServerInfo("Server");
            String mode = "standalone";
            foreach (var g in info)
            {
                if (g.Key == "Server")
                {
                    foreach (var kv in g)
                    {
                        if (kv.Key == "redis_mode")
                        {
                            mode = kv.Value.ToLower();
                        }
                    }
                }
            }
            return mode;
        }

        public void LoadLonLat(Int32 dbNumber, byte[] key, List<SortedSetItem> sortedSetItem)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);

            // All members are sent in one GEOPOS call. Positions come back in the same order, so
            // index i matches sortedSetItem[i], and members without a position keep Lon and Lat
            // unchanged.
            RedisValue[] values = new RedisValue[sortedSetItem.Count];
            for (int i = 0; i < sortedSetItem.Count; i++)
            {
                values[i] = sortedSetItem[i].Value;
            }
            GeoPosition?[] geoPositions = idb.GeoPosition(key, values);
            if (geoPositions != null)
            {
                for (int i = 0; i < sortedSetItem.Count; i++)
                {
                    GeoPosition? gp = geoPositions[i];
                    if (gp.HasValue)
                    {
                        sortedSetItem[i].Lon= gp?.Longitude;
                        sortedSetItem[i].Lat = gp?.Latitude;
                    }
                }
            }
        }

        public Int64 TotalKey(Int32 dbNumber, String pattern = "*", bool faster = true)
        {
            long result = -1;
            IServer server;
            if (!string.IsNullOrEmpty(this._serviceName))
            {
                server = this._redis.GetServer(MasterEndPoint);
            }
            else
            {
                server = this._redis.GetServer(this._host, this._port);
            }
            
            // When faster is set or the pattern matches everything, DBSIZE is used and the pattern
            // is ignored, so faster true with user:* still counts every key. Otherwise the
            // keyspace is iterated in batches of 250 and the matches are counted, which visits the
            // whole database.
            if ((string.IsNullOrEmpty(pattern) || pattern.Equals("*")) || faster)
            {
                result = server.DatabaseSize(dbNumber);
            }
            else
            {
                result = server.Keys(dbNumber, pattern, 250).Count();
            }
            return result;            
        }

        public Dictionary<Int32, Int64> TotalKey()
        {
            Dictionary<Int32, Int64> totalkeys = new Dictionary<Int32, Int64>();
            // Parses INFO keyspace lines such as db3 with keys=12,expires=1,avg_ttl=0. The part
            // before the first comma, keys=12, gives 12 for database 3. Databases the section does
            // not list are absent from the result.
            var info = this.ServerInfo("Keyspace");
            foreach (var g in info)
            {
                if (g.Key.ToLower().Equals("keyspace"))
                {
                    foreach (var kv in g)
                    {
                        string dbKey = kv.Key.ToLower();
                        string dbValue = kv.Value.ToLower();
                        int dbNumber;
                        if (dbKey.StartsWith("db") && int.TryParse(dbKey.Substring(2), out dbNumber))
                        {
                            if (dbValue.Contains(','))
                            {
                                string dbResult = dbValue.Split(',')[0];
                                if (dbResult.StartsWith("keys="))
                                {
                                    //Keys
                                    dbResult = dbResult.Split('=')[1];
                                    long resultKeys;
                                    if (long.TryParse(dbResult, out resultKeys))
                                    {
                                       totalkeys.Add(dbNumber, resultKeys);
                                    }
                                }
                            }
                        }
                    }
                    // Only the first keyspace group is read; any later group is ignored.
                    break;
                }
            }
            return totalkeys;
        }

        public long TotalKeyCluster(string pattern = "*", bool faster = true)
        {
            long totalSize = 0;
            // Sums over every connected primary. Cluster nodes serve database 0 only, so the scan
            // branch uses 0; with faster or no real pattern, each node's DBSIZE is added instead.
            List<EndPoint> endPoints = this.MasterEndPoints;
            foreach (var endpoint in endPoints)
            {
                IServer server = _redis.GetServer(endpoint);
                if ((string.IsNullOrEmpty(pattern) || pattern.Equals("*")) || faster)
                {
                    totalSize += server.DatabaseSize();
                }
                else
                {
                    totalSize += server.Keys(0, pattern, 250).Count();
                }
            }
            return totalSize;
        }
        
        public Int64 TotalHashKey(Int32 dbNumber, byte[] key, String pattern = "*", bool faster = true)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // HLEN is used when faster is set or the pattern is trivial. Otherwise HSCAN runs in
            // batches of 250 and counts the matching fields, which reads the whole hash; the set
            // and sorted-set counts below follow the same rule.
            if ((string.IsNullOrEmpty(pattern) || pattern == "*") || faster)
            {
                return idb.HashLength(key);
            }
            else
            {                
                return idb.HashScan(key, pattern, 250).Count();
            }
        }

        public Int64 TotalSet(Int32 dbNumber, byte[] key, String pattern = "*", bool faster = true)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            if ((string.IsNullOrEmpty(pattern) || pattern == "*") || faster)
            {
                return idb.SetLength(key);
            }
            else
            {                
                return idb.SetScan(key, pattern, 250).Count();
            }
        }

        public Int64 TotalList(Int32 dbNumber, byte[] key, String pattern = "*", bool faster = true)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            if ((string.IsNullOrEmpty(pattern) || pattern == "*") || faster)
            {
                // Lists have no pattern scan here. With a real pattern and faster false, the count
                // is 0.
                return idb.ListLength(key);
            }
            else
            {
                return 0;
            }
        }

        public Int64 TotalStreamItems(Int32 dbNumber, byte[] key)
        {
            // This is the entry count reported by XINFO STREAM for the key.
            return _redis.GetDatabase(dbNumber).StreamInfo(key).Length;
        }


        public Int64 TotalSortedSet(Int32 dbNumber, byte[] key, String pattern = "*", bool faster = true)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            if ((string.IsNullOrEmpty(pattern) || pattern == "*") || faster)
            {
                return idb.SortedSetLength(key);
            }
            else
            {
                return idb.SortedSetScan(key, pattern, 250).Count();
            }
        }

        public Boolean KeyExist(Int32 dbNumber, byte[] key)
        {
            return _redis.GetDatabase(dbNumber).KeyExists(key);
        }

        public Boolean HashKeyExist(Int32 dbNumber, byte[] key, byte[] hkey)
        {
            return _redis.GetDatabase(dbNumber).HashExists(key, hkey);
        }

        public Boolean SetItemExist(Int32 dbNumber, byte[] key, byte[] setItem)
        {            
            if (_redis.GetDatabase(dbNumber).SetContains(key, setItem))
            {
                return true;
            }
            return false;
        }

        public Boolean ZSetItemExist(Int32 dbNumber, byte[] key, byte[] zsetItem)
        {
            // Only members have a score, so a non-null ZSCORE means the value is present.
            if (_redis.GetDatabase(dbNumber).SortedSetScore(key, zsetItem).HasValue)
            {
                return true;
            }
            return false;
        }

        public Boolean StreamItemExist(Int32 dbNumber, byte[] key, byte[] streamId)
        {
            // XRANGE with the same id as both bounds returns at most that single entry.
            return _redis.GetDatabase(dbNumber).StreamRange(key,streamId,streamId).Length> 0 ;
        }


        //https://github.com/StackExchange/StackExchange.Redis/issues/151
        //The StackExchange.Redis library does its best to mask race-conditions between the to seperate requests that comprise the iterative scan command. 
        //It cannot prevent, you acquiring a cursor which has expired by the time you try and use it in the next call to scan. If the above example fails 
        //to reproduce for you, increase the runs variable. Given enough time, you should eventually acquire such a race-condition.

        public Int64 PageKey(Int32 dbNumber, Int64 cursor, Int32 pageSize, List<Key> outKeys, String pattern = "*",EndPoint endPoint=null)
        {
            // Remembers where this call's keys start in outKeys, so the page-size check and the
            // type fill-in cover only keys appended now.
            Int32 count = outKeys.Count();
            IServer server;
            // An explicit endpoint, as passed by PageKeyCluster for each node, overrides the usual
            // server choice.
            if (endPoint==null)
            {
                if (!string.IsNullOrEmpty(this._serviceName))
                {
                    server = this._redis.GetServer(MasterEndPoint);
                }
                else
                {
                    server = this._redis.GetServer(this._host, this._port);
                }
            }
            else
            {
                server = this._redis.GetServer(endPoint);
            }

            List<RedisKey> redisKeys=new List<RedisKey>();
            
            IDatabase idb=_redis.GetDatabase(dbNumber);

            // Retrieve a page of keys
            var scannedKeys = server.Keys(dbNumber, pattern, pageSize, cursor);
            Int64 nextCursor = -1;
            Boolean enough = false;
            // Without a cursor object the loop never stops early, so every matching key is read
            // and -1 is returned.
            IScanningCursor scanningCursor = scannedKeys as IScanningCursor;
            foreach (var key in scannedKeys)
            {
                // The enumerator moves through server batches on its own, and a change in Cursor
                // means a new batch has begun. If this call has already added pageSize keys, it
                // stops there and returns that batch's cursor, so the next call starts at the head
                // of that batch and reads again the key it has not yet added. Checks happen only
                // at batch boundaries, so with pageSize 10 and a first batch of 12 keys, all 12
                // are added before stopping.
                if (scanningCursor!=null && cursor != scanningCursor.Cursor)
                {
                    cursor = nextCursor = scanningCursor.Cursor;
                    if ((outKeys.Count - count) >= pageSize)
                    {
                        enough = true;
                        break;
                    }
                }
                redisKeys.Add(key);
                outKeys.Add(new Key { Name = key });
            }

            // Types are fetched as one batch of TYPE commands that Execute sends together. WaitAll
            // blocks until every reply has arrived.
            Task<RedisType>[] tasks = new Task<RedisType>[redisKeys.Count];
            
            IBatch ib=idb.CreateBatch();
            Int32 i = 0;
            foreach (var key in redisKeys) // Create task for each key to lookup its type
            {
                tasks[i++] = ib.KeyTypeAsync(key);
            }
            ib.Execute();
            ib.WaitAll();
            
            // Results fill outKeys from the start index, in the same order the keys were appended.
            // The library's type value is cast to KeyType.
            i = count; // Wait until we have all the results back and add them to our dictionary
            foreach (var task in tasks)
            {
                outKeys[i].Type=(KeyType)task.Result;
                i++;
            }
            
            // -1 means the scan ran out before a full page was collected, so the keyspace is
            // finished. Any other value is the cursor for the next call.
            if (!enough)
            {
                return -1;
            }
            return nextCursor;
        }

        /// <summary>
        /// Need redis version >= 4.0
        /// </summary>
        public Dictionary<EndPoint,Int64> PageKeyCluster(Dictionary<EndPoint,Int64> cursors, Int32 pageSize, List<Key> outKeys, String pattern = "*")
        {
            // Endpoints are sorted by their text, so EndPointIndex stays the same between calls
            // while the set of nodes is unchanged.
            List<EndPoint> endPoints = this.MasterEndPoints;
            endPoints.Sort((p1, p2) => string.Compare(p1.ToString(), p2.ToString(), StringComparison.Ordinal));
            // A null dictionary starts every primary at cursor 0, and nodes that appear later are
            // added at 0. Nodes marked -1 are finished and skipped. Endpoints no longer listed
            // keep their stored value.
            if (cursors==null)
            {                
                cursors = new Dictionary<EndPoint, long>();
                foreach (var endPoint in endPoints)
                {
                    cursors.Add(endPoint,0);
                }
            }
            foreach (var endpoint in endPoints)
            {
                if (!cursors.ContainsKey(endpoint))
                {
                    cursors.Add(endpoint,0);
                }
                Int64 cursor = cursors[endpoint];
                if (cursor!=-1)
                {
                    int from = outKeys.Count;
                    // Each node pages its own database 0, so one call can add about pageSize keys
                    // per node. The keys just appended are tagged with the node's text and index.
                    Int64 nextCursor = PageKey(0, cursor, pageSize, outKeys, pattern, endpoint);

                    int endPointIndex = endPoints.IndexOf(endpoint);
                    
                    for (int j = from; j < outKeys.Count; j++)
                    {
                        outKeys[j].EndPoint = endpoint.ToString();
                        outKeys[j].EndPointIndex = endPointIndex;
                    }
                    cursors[endpoint] = nextCursor;
                }
            }
            // The same dictionary is returned, updated in place. Paging is complete once every
            // value is -1.
            return cursors;
        }

        public Int64 PageSet(Int32 dbNumber, byte[] key, Int64 cursor, Int32 pageSize, List<SetItem> setItems, String pattern = "*")
        {
            if (string.IsNullOrEmpty(pattern))
            {
                pattern = "*";
            }
            IDatabase idb = _redis.GetDatabase(dbNumber);
            var result = idb.SetScan(key, pattern, pageSize, cursor);
            Int64 nextCursor = -1;
            Boolean enough = false;
            IScanningCursor scanningCursor = result as IScanningCursor;
            foreach (var item in result)
            {
                // This follows the same batch-boundary rule as PageKey, but the threshold compares
                // the list's total count. Items already in setItems when the call starts count
                // toward the page.
                if (cursor != scanningCursor.Cursor)
                {
                    cursor = nextCursor = scanningCursor.Cursor;
                    if (setItems.Count >= pageSize)
                    {
                        enough = true;
                        break;
                    }
                }
                
                setItems.Add(new SetItem { Value = item });
            }
            if (!enough)
            {
                return -1;
            }
            return nextCursor;
        }

        public Int64 PageList(Int32 dbNumber, byte[] key, Int64 cursor, Int32 pageSize, List<ListItem> listItems)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // LRANGE bounds are inclusive, so cursor 0 with pageSize 50 reads indexes 0 to 49. A
            // full page returns 50 as the next cursor, and fewer items return -1. A list whose
            // length is an exact multiple of pageSize needs one more call, which adds nothing and
            // returns -1.
            var result = idb.ListRange(key, cursor, cursor + pageSize - 1);
            for (Int64 i = 0; i < result.Length; i++)
            {
                // Each item keeps its absolute list index, which is the form DeleteListItem and
                // ModifyListItem take.
                listItems.Add(new ListItem { Index = cursor + i, Value = result[i] });
            }
            if (result.Length == pageSize)
            {
                return cursor + pageSize;
            }
            return -1;
        }

        public Int64 PageSortedSet(Int32 dbNumber, byte[] key, Int64 cursor, Int32 pageSize, List<SortedSetItem> zSetItems, String pattern = "*", Boolean loadLonLat = false)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                pattern = "*";
            }
            IDatabase idb = _redis.GetDatabase(dbNumber);
            var result = idb.SortedSetScan(key, pattern, pageSize, cursor);
            Int64 nextCursor = -1;
            Boolean enough = false;
            IScanningCursor scanningCursor = result as IScanningCursor;
            foreach (var item in result)
            {
                // The same boundary rule applies, counted on the whole zSetItems list.
                if(cursor != scanningCursor.Cursor)
                {
                    cursor = nextCursor = scanningCursor.Cursor;
                    if (zSetItems.Count >= pageSize)
                    {
                        enough = true;
                        break;
                    }
                }
                
                zSetItems.Add(new SortedSetItem { Score = item.Score, Value = item.Element });
            }
            
            // Positions are looked up for every item in zSetItems, including any that were present
            // before this call.
            if (loadLonLat)
            {
                LoadLonLat(dbNumber, key, zSetItems);
            }

            if (!enough)
            {
                return -1;
            }
            return nextCursor;
        }

        public Int64 PageHashKey(Int32 dbNumber, byte[] key, Int64 cursor, Int32 pageSize, List<HashItem> hashItems, String pattern = "*")
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            var result = idb.HashScan(key, pattern, pageSize, cursor);
            Int64 nextCursor = -1;
            Boolean enough = false;
            IScanningCursor scanningCursor = result as IScanningCursor;
            foreach (var item in result)
            {
                // This follows the same boundary rule as PageSet, using the total count of
                // hashItems. A null cursor object never stops early.
                if (scanningCursor != null && cursor != scanningCursor.Cursor)
                {
                    cursor = nextCursor = scanningCursor.Cursor;
                    if (hashItems.Count >= pageSize)
                    {
                        enough = true;
                        break;
                    }
                }
                
                hashItems.Add(new HashItem { Name = item.Name, Value = item.Value });
            }

            if (!enough)
            {
                return -1;
            }
            return nextCursor;
        }

        public String PageStream(Int32 dbNumber, byte[] key, String cursor, Int32 pageSize, List<StreamItem> streamItems)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);

            bool minInclusive = true;
            // A leading "(" marks an exclusive start. The range is still read inclusively and its
            // first entry is dropped when it is the cursor's own, so an exclusive page can return
            // one entry fewer than pageSize.
            if (cursor.StartsWith("("))
            {
                cursor = cursor.Substring(1);
                minInclusive = false;
            }
            // The cursor is an entry id, or - for the start of the stream. XRANGE reads up to
            // pageSize entries from it to the end.
            var result=idb.StreamRange(key, cursor,"+", pageSize);

            for (var i = 0; i < result.Length; i++)
            {
                if (!minInclusive && i==0 && result[i].Id == cursor)
                {
                    continue;
                }
                StreamEntry item = result[i];
                Dictionary<string,object> keyValuePairs=new Dictionary<string, object>();
                foreach (var entry in item.Values)
                {
                    // Field values become strings, and each entry is stored as a JSON object such
                    // as {"field1":"value1"}. An entry with no fields stores an empty string.
                    keyValuePairs.Add(entry.Name.ToString(),entry.Value.ToString());
                }
                streamItems.Add(new StreamItem { Id = item.Id, Value =keyValuePairs.Count>0? JsonSerializer.Serialize(keyValuePairs):string.Empty });
            }
            // The next cursor is the id of the last item in streamItems, meant to be given back
            // with a ( prefix as handled above. Items added before this call can supply it when
            // this page adds none, and an empty list returns - so paging starts over from the
            // beginning.
            if(streamItems.Count <= 0)
            {
                return "-";
            }
            return Encoding.UTF8.GetString(streamItems[streamItems.Count-1].Id);
        }

        public void DeleteKey(Int32 dbNumber, List<byte[]> keys)
        {
            // An empty list sends nothing. Each DEL is sent fire-and-forget in one batch, so
            // failures are not reported and no deleted count is returned.
            if (keys.Count > 0)
            {
                IDatabase idb = _redis.GetDatabase(dbNumber);
                IBatch ib=idb.CreateBatch();
                foreach (var key in keys)
                {
                    ib.KeyDeleteAsync(key,CommandFlags.FireAndForget);
                }
                ib.Execute();
                ib.WaitAll();
            }
        }

        public void DeleteHashKey(Int32 dbNumber, byte[] key, byte[] hkey)
        {
            _redis.GetDatabase(dbNumber).HashDelete(key, hkey);
        }

        public void DeleteSetItem(Int32 dbNumber, byte[] key, byte[] value)
        {
            _redis.GetDatabase(dbNumber).SetRemove(key, value);
        }

        public void DeleteSortedSetItem(Int32 dbNumber, byte[] key, byte[] value)
        {
            _redis.GetDatabase(dbNumber).SortedSetRemove(key, value);
        }

        public void DeleteStreamItem(Int32 dbNumber, byte[] key, byte[] messageId)
        {
            _redis.GetDatabase(dbNumber).StreamDelete(key, new RedisValue[] { messageId });
        }

        public void DeleteListItem(Int32 dbNumber, byte[] key, long index)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // Redis removes list elements by value, not by index, so the slot is overwritten and
            // then every element equal to the marker is removed with a count of 0. An out-of-range
            // index fails at the set step before anything is removed. Negative indexes count from
            // the tail.
            const string PLACEHOLDER = "--+--placeholder--+--";
            var value = new RedisValue(PLACEHOLDER);
            // absolutely sure we set that value not in list
            idb.ListSetByIndex(key, index, value);
            // mark that value will be deleted from that list
            idb.ListRemove(key, value);
        }

        public void RenameKey(Int32 dbNumber, byte[] old, byte[] newKey)
        {
            // Identical names skip the call. Otherwise RENAME overwrites any existing destination
            // key, and a missing source key makes the server reply with an error.
            if (!old.SequenceEqual(newKey))
            {
                _redis.GetDatabase(dbNumber).KeyRename(old, newKey);
            }
        }

        public void RenameHashKey(Int32 dbNumber, byte[] key, byte[] oldHashKey, byte[] newHashKey)
        {
            if (!oldHashKey.SequenceEqual(newHashKey))
            {
                IDatabase db = _redis.GetDatabase(dbNumber);
                // Three separate commands run, not one transaction: the value is read, the old
                // field is removed, and the new field is written. An existing newHashKey field is
                // overwritten, and between the steps other clients can see the hash with neither
                // field.
                RedisValue value = db.HashGet(key, oldHashKey);
                db.HashDelete(key, oldHashKey);
                db.HashSet(key, newHashKey, value);
            }
        }

        /// <summary>
        /// modifies will fail if the set contains newValue already
        /// </summary>
        public Boolean ModifySetItem(Int32 dbNumber, byte[] key, byte[] oldValue, byte[] newValue)
        {
            if (!oldValue.SequenceEqual(newValue))
            {
                IDatabase idb = _redis.GetDatabase(dbNumber);
                // Returns false when the new value is already a member or equals the old one.
                // Otherwise it runs SREM then SADD as two separate commands.
                if (idb.SetContains(key, newValue))
                {
                    return false;
                }
                
                idb.SetRemove(key, oldValue);
                idb.SetAdd(key, newValue);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// modifies will fail if the set contains newValue already
        /// </summary>
        public Boolean ModifySortedSetItem(Int32 dbNumber, byte[] key, byte[] oldValue, byte[] newValue)
        {
            if (!oldValue.SequenceEqual(newValue))
            {
                IDatabase idb = _redis.GetDatabase(dbNumber);

                // The existence check on newValue runs only when it is non-empty. The old member's
                // score is reused, and if the old member is missing the new one is added with
                // score 0.
                if (newValue.Length > 0)
                {
                    if (idb.SortedSetScore(key, newValue).HasValue)
                    {
                        return false;
                    }
                }

                double? score = idb.SortedSetScore(key, oldValue);

                idb.SortedSetRemove(key, oldValue);
                idb.SortedSetAdd(key, newValue, score ?? 0);

                return true;
            }
            return false;
        }

        public void ModifyListItem(Int32 dbNumber, byte[] key, long index, byte[] newValue)
        {
            // LSET replaces the element at the index. Negative indexes count from the tail, and an
            // index out of range makes the server reply with an error.
            _redis.GetDatabase(dbNumber).ListSetByIndex(key, index, newValue);
        }

        public void ModifyScore(Int32 dbNumber, byte[] key, byte[] value, double newScore)
        {
            // ZADD without flags updates the score of an existing member, or adds the member if it
            // is absent.
            _redis.GetDatabase(dbNumber).SortedSetAdd(key, value, newScore);
        }

        public void SetString(Int32 dbNumber, byte[] key, byte[] value)
        {
            _redis.GetDatabase(dbNumber).StringSet(key, value);
        }

        public void SetHash(Int32 dbNumber, byte[] key, byte[] hkey, byte[] value)
        {
            _redis.GetDatabase(dbNumber).HashSet(key, hkey, value);
        }

        public byte[] AddStream(Int32 dbNumber, byte[] key, Dictionary<string,object> value=null, string id="*")
        {
            // A null dictionary adds a sample entry with two fields. Values go through ToString,
            // so numbers are stored as text.
            if (value == null)
            {
                value = new Dictionary<string, object>()
                {
                    {"field1", "value1"},
                    {"field2", "value2"},
                };
            }
            var nvEntries = new NameValueEntry[value.Count];
            int i = 0;
            foreach (var entry in value)
            {
                nvEntries[i] = new NameValueEntry(entry.Key, entry.Value.ToString());
                i++;
            }
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // An empty id or * lets the server generate the id. An explicit id must be greater
            // than the stream's last id, or the server rejects it. The id is returned as bytes.
            if (string.IsNullOrEmpty(id)||id.Equals("*"))
            {
                return idb.StreamAdd(key, nvEntries);
            }

            return idb.StreamAdd(key, nvEntries, id);
        }

        public Boolean AddSet(Int32 dbNumber, byte[] key, byte[] value)
        {
            // True only if the value was not already a member.
            return _redis.GetDatabase(dbNumber).SetAdd(key, value);
        }

        public Boolean AddSortedSet(Int32 dbNumber, byte[] key, byte[] value, double score = 0)
        {
            // True when the member is new, and false when only its score changed.
            return _redis.GetDatabase(dbNumber).SortedSetAdd(key, value, score);
        }

        public void AddList(Int32 dbNumber, byte[] key, byte[] value, Boolean left = true)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);
            // left true pushes onto the head of the list; false pushes onto the tail.
            if (left)
            {
                idb.ListLeftPush(key, value);
            }
            else
            {
                idb.ListRightPush(key, value);
            }
        }

        public String EvalLua(Int32 dbNumber, String luaScript, String[] keys, String[] args)
        {
            IDatabase idb = _redis.GetDatabase(dbNumber);

            RedisKey[] redisKeys = null;
            if (keys != null && keys.Length > 0)
            {
                redisKeys = new RedisKey[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    redisKeys[i] = keys[i];
                }
            }

            RedisValue[] redisValues = null;
            if (args != null && args.Length > 0)
            {
                redisValues = new RedisValue[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    redisValues[i] = args[i];
                }
            }

            // The script runs against the chosen database. Its reply goes through the same
            // formatter as Execute, so nested arrays appear indented.
            RedisResult redisResult = idb.ScriptEvaluate(luaScript, redisKeys, redisValues);
            StringBuilder sb = new StringBuilder();
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }

            return sb.ToString();
        }

        public String ScriptFlush()
        {
            // This runs through _execute, so it targets the same server as Execute and blocks on
            // Result; the kill and exists helpers below work the same way.
            RedisResult redisResult = _execute("script flush").Result;
            StringBuilder sb = new StringBuilder();
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }
            
            return sb.ToString();
        }

        public String ScriptKill()
        {
            RedisResult redisResult= _execute("script kill").Result;
            StringBuilder sb = new StringBuilder();
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }
            
            return sb.ToString();
        }

        public String ScriptExists(string hash)
        {
            // The hash text is appended as is, so several space-separated hashes become several
            // arguments and the reply lists 1 or 0 for each.
            RedisResult redisResult = _execute("script exists "+hash).Result;
            StringBuilder sb = new StringBuilder();
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }
            
            return sb.ToString();
        }

        public String ScriptLoad(string luaScript)
        {
            IServer server;
            if (!string.IsNullOrEmpty(this._serviceName))
            {
                server = this._redis.GetServer(MasterEndPoint);
            }
            else
            {
                server = this._redis.GetServer(this._host, this._port);
            }
            // The script is loaded onto the chosen server. Its SHA-1 bytes are rendered as
            // uppercase hex, two digits per byte, giving the 40 characters that EvalSha takes.
            LuaScript script=LuaScript.Prepare(luaScript);
            LoadedLuaScript loadedLuaScript = script.Load(server);
            return string.Concat(loadedLuaScript.Hash.Select(b => b.ToString("X2")));
        }

        public String EvalSha(Int32 dbNumber, string hash, String[] keys, String[] args)
        {
            // Convert.FromHexString accepts either letter case but throws for odd-length or
            // non-hex text, for example a 39-character hash.
            IDatabase idb = _redis.GetDatabase(dbNumber);
            RedisKey[] redisKeys = null;
            if (keys != null && keys.Length > 0)
            {
                redisKeys = new RedisKey[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    redisKeys[i] = keys[i];
                }
            }

            RedisValue[] redisValues = null;
            if (args != null && args.Length > 0)
            {
                redisValues = new RedisValue[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    redisValues[i] = args[i];
                }
            }

            // The hex text is sent as the 20 bytes of the SHA-1, which the library runs as a loaded
            // script instead of a script body.
            RedisResult redisResult = idb.ScriptEvaluate(Convert.FromHexString(hash), redisKeys, redisValues);
            StringBuilder sb = new StringBuilder();
            if (redisResult != null)
            {
                Admin.GetRedisResultContent(redisResult, sb);
            }

            return sb.ToString();
        }

        public async Task Publish(String channel, String message)
        {
            // Publishes over the shared connection. The number of receivers that the library
            // reports is discarded.
            await _redis.GetSubscriber().PublishAsync(channel, message);
        }

        public async Task Subscribe(String channel, Action<Message> callback, CancellationToken token = default)
        {
            ISubscriber subscriber = _redis.GetSubscriber();
            // The queue buffers messages for this subscription only, and the loop below reads them
            // one at a time.
            ChannelMessageQueue channelMessageQueue = await subscriber.SubscribeAsync(channel);

            try
            {
                while (true)
                {
                    // The loop ends only by cancellation. The finally block then drops this
                    // subscription alone; others on this multiplexer keep receiving.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    ChannelMessage channelMessage = await channelMessageQueue.ReadAsync(token);
                    // DateTime.Now stamps the local time of reading, not the time the message was
                    // published.
                    Message msg = new Message
                    {
                        Channel = channelMessage.Channel,
                        DateTime = DateTime.Now,
                        Value = channelMessage.Message,
                    };
                    // The callback runs inside this loop, so a slow callback delays later
                    // messages. An exception from it is not caught here: it passes through the
                    // finally block, which unsubscribes, and reaches the caller.
                    callback.Invoke(msg);
                }
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                await channelMessageQueue.UnsubscribeAsync();
            }
        }

        public async Task<List<string>> GetAllChannels()
        {
            List<string> channels=new List<string>();
            // PUBSUB CHANNELS lists only channels that have at least one subscriber on the chosen
            // server.
            RedisResult redisResult = await _execute("pubsub channels");
            if (redisResult.Resp2Type == ResultType.MultiBulk)
            {
                RedisResult[] rs = (RedisResult[])redisResult;
                if (rs != null)
                {
                    foreach (var item in rs)
                    {
                        channels.Add(item.ToString());
                    }
                }
            }
            
            return channels;
        }

        public void Dispose()
        {
            // Every method shares this multiplexer, so once it is closed, none of them can reach
            // the server through this instance.
            _redis?.Close();
        }
    }
}
