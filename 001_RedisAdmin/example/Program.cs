// Connects to a Redis server, prints its overview and one page of keys, then runs each line read
// from standard input through Execute.
using System.Text;
using RedisAdmin;
using RedisAdmin.Models;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project 001_RedisAdmin/example -- HOST PORT [PASSWORD]");
    return 1;
}

using var admin = new Admin(args[0], int.Parse(args[1]), password: args.Length > 2 ? args[2] : null);
Console.WriteLine($"version {admin.Version()}, mode {admin.RedisMode()}, {admin.Databases()} databases");
var keys = new List<Key>();
admin.PageKey(0, 0, 20, keys);
foreach (var key in keys)
{
    Console.WriteLine($"{key.Type,-10} {Encoding.UTF8.GetString(key.Name)}");
}

string line;
while ((line = Console.ReadLine()) != null)
{
    Console.Write(await admin.Execute(line));
}
return 0;
