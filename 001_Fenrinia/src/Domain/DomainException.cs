/*
 * The exception type the domain model throws when a constructor or method receives input or state
 * it rejects.
 */
using System;

namespace Domain
{
    public class DomainException : Exception
    {
        public DomainException() : base()
        {

        }

        public DomainException(string message) : base(message)
        {

        }
    }
}
