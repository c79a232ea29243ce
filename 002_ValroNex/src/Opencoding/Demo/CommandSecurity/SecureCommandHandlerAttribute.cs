/*
 * Marks a method or property, at most once each, as a secure console command handler; it carries
 * no data.
 */
namespace Opencoding.Demo.CommandSecurity
{
    [System.AttributeUsage(
        System.AttributeTargets.Method |
        System.AttributeTargets.Property,
        AllowMultiple = false)]
    public class SecureCommandHandlerAttribute : System.Attribute
    {
        public SecureCommandHandlerAttribute()
        { }
    }
}
