/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace GartaVel.Core.Services.Exceptions.HttpExceptions
{
    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message)
        {
        }
    }
}
