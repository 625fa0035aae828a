namespace WorkFlow.Operators.IO
{
    #region Using

    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    using Core.Utils.Interfaces;

    using DataStructures;

    using WorkFlow.Interfaces;

    using WorkFlow.Operators.BaseOperators;
    using WorkFlow.Operators.Interfaces;

    #endregion

    /// <summary>
    /// Returns a hash value of a file that was sent with Init(p) method.
    /// </summary>
    public class File2UniqueFileReference : BaseOperator, IHasLogMessages, IOperatorModifiable
    {
        #region dependencies

        /// <summary>
        /// Holds the last computed hash; stays null until Work has run on a readable file, so
        /// Result can hand out null.
        /// </summary>
        private string _hash;

        #endregion

        #region methods

        /// <summary>
        /// Gets packet with specific type from another operator and prepares 
        /// object for work.
        /// </summary>
        /// <param name="p">
        /// Packet with specific type.
        /// </param>
        public override void Init(IPacket p)
        {
            if (p == null)
            {
                return;
            }

            // Only packets of type "FilePath" naming an existing, non-empty path are kept; every
            // other packet is released here instead of queued.
            if ("FilePath".Equals(p.DataType()))
            {
                var packet = p.Data() as string;
                if (!string.IsNullOrEmpty(packet))
                {
                    if (File.Exists(packet))
                    {
                        // Returns before the release below so the kept packet stays alive until
                        // Work reads it.
                        this.PacketList.Add(p);
                        this.Ready();
                        return;
                    }
                    else
                    {
                        this.LogMessage("File2UniqueFileReference: File (" + packet + ") does not exists");
                    }
                }
                else
                {
                    this.LogMessage("File2UniqueFileReference: empty file name received");
                }
            }

            p.Release();
        }

        /// <summary>
        /// Converts a file into a string represeting the hash
        /// </summary>
        public override void Work()
        {
            // Only the most recent packet is hashed; earlier ones left in PacketList are ignored.
            var packet = this.PacketList.Last().Data() as string;
            // Checked again because the file can disappear between Init and Work; if it is gone
            // the previous hash is kept.
            if (File.Exists(packet))
            {
                byte[] fileContent = File.ReadAllBytes(packet);
                // The parameterless Create returns the platform default hash algorithm, so the
                // hash length depends on machine configuration.
                using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create())
                {
                    byte[] result = hashAlgorithm.ComputeHash(fileContent);
                    // Gives hyphen separated upper case hex pairs, for example two bytes 0x0A 0xFF
                    // become "0A-FF".
                    this._hash = BitConverter.ToString(result);
                  
                    this.LogMessage("File2UniqueFileReference, converted file: " + packet + " to hash value : " + this._hash);
                }
            }
        }

        /// <summary>
        /// Returns the hash value
        /// </summary>
        /// <returns>
        /// Returns a packet containing the result.
        /// </returns>
        public override IPacket Result()
        {
            // The hash travels with data type "UniqueFileReference", which downstream operators
            // match on.
            return new Packet(this._hash, Packet.DISPOSE_TYPE.DISPOSABLE, "UniqueFileReference");
        }

        /// <summary>
        /// Sets up specific settings
        /// </summary>
        /// <param name="obj">
        /// This parameter will be the configured LogMessage object
        /// </param>
        /// <typeparam name="T">
        /// The method will check which type the object has
        /// </typeparam>
        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(ILogMessages))
            {
                this._logMessages = (ILogMessages)(object)obj;
            }
        }

        #endregion
    }
}
