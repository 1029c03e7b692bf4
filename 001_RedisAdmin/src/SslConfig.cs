/*
 * Holds file paths for a CA certificate and client PFX, plus its password.
 */
namespace RedisAdmin;

public class SslConfig
{   
    public string CaCertPath { get; set;}  
    public string ClientPfxPath {get; set;}
    public string ClientPfxPassword {get; set;}
}
