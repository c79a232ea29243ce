/*
 * Re-exposes the base checking and exception types in this namespace, adding nothing.
 */
using UnityEngine;

using Logger = Opencoding.Console.Logger;

namespace ValroNex {
    public class Check : Discord.Check {
    }

    public class CheckingException : Discord.CheckingException {
    }
}
