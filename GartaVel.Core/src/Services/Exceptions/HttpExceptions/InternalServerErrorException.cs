/*
 * Exception type that adds nothing beyond the message passed to it.
 */
using System;

namespace GartaVel.Core.Services.Exceptions.HttpExceptions
{
    public class InternalServerErrorException : Exception
    {
        public InternalServerErrorException(string message) : base(message)
        {
        }
    }
}
