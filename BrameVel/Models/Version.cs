/*
 * A compatibility result: message, compatible flag and API-configuration permission.
 */
using System;

namespace BrameVel.Models
{
    public class Version
    {
        public string Message { get; set; }

        public bool IsCompatible { get; set; }


        public bool AllowApiConfiguration { get; set; }

    }
}
