/*
 * Mutable record for one rack's evaluation: firmware and bootloader version strings, a validity
 * flag and a retry counter. The public fields and the properties read and write the same storage.
 * A new instance starts with both versions "Unknown version", valid true and zero retries.
 * ToString joins the versions and the flag with tabs.
 */
using System;

namespace sheep.src
{
    public class RackInfo
    {
        public string version;
        public string bootloaderVersion;
        public Boolean valid;
        public int numberOfRetriesAttemptingToEvaluate;

        public RackInfo()
        {
            version = "Unknown version";
            bootloaderVersion = "Unknown version";
            valid = true;
            numberOfRetriesAttemptingToEvaluate = 0;
        }

        public Boolean Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public string BootloaderVersion
        {
            get { return bootloaderVersion; }
            set { bootloaderVersion = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public override string ToString()
        {
            return version + "\t" + bootloaderVersion + "\t" + valid;
        }

    }
}
