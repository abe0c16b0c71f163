/*
 * Defines an exception type with no message or data of its own.
 */
using System;
using System.Net.Http;

namespace Fenrinia.Core
{
    public class AuthorizationException : Exception
    {
        public AuthorizationException()
        {
        }
    }
}
