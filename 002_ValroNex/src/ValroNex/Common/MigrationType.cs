/*
 * Marks whether a migration belongs to the client or to the server.
 */
namespace ValroNex.Common
{
    public enum MigrationType
    {
        Client = 0,
        Server = 1,
    }
}
