/*
 * Persists two values, an anchor id and a start count, in a small binary file tied to this
 * computer. The constructor starts from the defaults in ObjUserSettings and hashes the string from
 * Greca.GetComputingIndividual with SHA-1. It adopts the stored values only when the hash saved in
 * the file equals the fresh one. Save writes the current values together with that hash, in the
 * same layout.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace ProtocolServer
{
    class UserSettings
    {
        String nameSettings = "Data\\App.settings";

        public String IdAnchor { get; set; }
 
        public int CountStarting { get; set; }

        public byte[] ComputingIndividual { get; set; }

        UTF7Encoding utf7 = new UTF7Encoding();

        SHA1Managed SHA1 = new SHA1Managed();

        public String NameSettings { get { return nameSettings; } }
        public UserSettings()
        {
            ObjUserSettings session = new ObjUserSettings();
            IdAnchor = session.IdAnchor;
            CountStarting = session.CountStarting;
            // Only UTF-7 bytes are hashed, so a saved file stays valid only while
            // Greca.GetComputingIndividual returns the same string.
            ComputingIndividual = SHA1.ComputeHash(utf7.GetBytes(Greca.GetComputingIndividual()));

            // A missing, short or malformed file throws, and the empty catch leaves the defaults
            // in place.
            try
            {
                byte[] buffer;
                using (FileStream fileRead = File.OpenRead(nameSettings))
                {
                    buffer = new byte[fileRead.Length];
                    fileRead.Read(buffer, 0, buffer.Length);
                }
                session = new ObjUserSettings();
                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (BinaryReader reader = new BinaryReader(memoryStream))
                    {
                        // Read order is a length-prefixed string, an Int32 count, an Int32 byte
                        // length, then that many bytes. ReadBytes returns fewer bytes if the file
                        // ends early, which then fails the hash comparison.
                        session.IdAnchor = reader.ReadString();
                        session.CountStarting = reader.ReadInt32();
                        session.ComputingIndividual = reader.ReadBytes(reader.ReadInt32());
                    }
                }
                // Comparing the dash-separated hex strings is equivalent to a byte-by-byte
                // comparison, lengths included.
                if (String.Equals(BitConverter.ToString(session.ComputingIndividual), BitConverter.ToString(ComputingIndividual)))
                {
                    IdAnchor = session.IdAnchor;
                    CountStarting = session.CountStarting;
                }
            }
            catch
            {
            }
        }

        public void Save()
        {
            ObjUserSettings session = new ObjUserSettings();
            session.IdAnchor = IdAnchor;
            session.CountStarting = CountStarting;
            session.ComputingIndividual = ComputingIndividual;
            byte[] buffer;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(memoryStream))
                {
                    // Nulls are written as empty values so the constructor's reader finds all four
                    // fields; an empty hash can never match the 20-byte SHA-1 on the next load.
                    byte[] individual = session.ComputingIndividual ?? new byte[0];
                    writer.Write(session.IdAnchor ?? String.Empty);
                    writer.Write(session.CountStarting);
                    writer.Write(individual.Length);
                    writer.Write(individual);
                    writer.Flush();
                    buffer = memoryStream.ToArray();
                }
            }

            try
            {
                // Resolved against the current working directory, where the constructor reads it.
                // File.Create overwrites any existing file. A failure is shown to the user rather
                // than thrown.
                using (FileStream fileWrite = File.Create(nameSettings))
                {
                    fileWrite.Write(buffer, 0, buffer.Length);
                    fileWrite.Flush();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// Holds the defaults UserSettings falls back on, id "0" and count 1, and carries values
    /// between the reader, the writer and the properties.
    /// </summary>
    [Serializable]
    class ObjUserSettings
    {
        String idAnchor = "0";

        int countStarting = 1;

        String nameSettings = "Data\\App.settings";

        byte[] computingIndividual = new byte[10];

        public String IdAnchor
        {
            get { return idAnchor; }
            set { idAnchor = value; }
        }
      
        public int CountStarting
        {
            get { return countStarting; }
            set { countStarting = value; }
        }

        public String NameSettings
        {
            get { return nameSettings; }
        }

        public byte[] ComputingIndividual
        {
            get { return computingIndividual; }
            set { computingIndividual = value; }
        }
    }
}
