/*
 * Pairs a success flag with a message describing the outcome.
 */
using System;
namespace RalmeLio
{
    public class CMResult
    {
        public bool Success { get; set; }
        public String Message { get; set; }
    }
}
