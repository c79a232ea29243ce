/*
 * Plain exception type, created with or without a message.
 */
using System;

namespace Discord
{
    public class CheckingException: Exception
    {
        public CheckingException()
        {
        }

        public CheckingException(string message) : base(message)
        {
        }
    }
}
