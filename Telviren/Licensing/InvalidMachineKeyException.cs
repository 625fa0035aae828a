/*
 * Exception raised when a license is bound to another machine; it carries the identifier computed
 * for this machine, or an empty string when none is available.
 */
using System;

namespace Telviren.Licensing
{
    public class InvalidMachineKeyException : Exception
    {
        public string ActualMachineKey { get; set; }

        public InvalidMachineKeyException(string actualMachineKey) : base("Invalid Hardware ID")
        {
            ActualMachineKey = actualMachineKey;
        }
    }
}
