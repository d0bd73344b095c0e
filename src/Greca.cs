/*
 * Ties the program to a license record and to the machine it runs on. A Greca picks a row of the
 * anchor1 table, reads that row's DES key, IV, encrypted send text and stored key hash, and hashes
 * the local disk's volume serial as the machine identity. GrecaA supplies a second DES codec,
 * chosen by the length of that serial, used only for the anchor id. CreateKeyFile writes the
 * anchor, an entered key's hash and the machine hash to an encrypted file, and CheckKeyFile
 * accepts that file only if all three still agree. Static helpers also build a registry value from
 * the volume serial and a hashed MAC address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Management;

namespace ProtocolServer
{
  /// <summary>
  /// Holder for the three values kept in the key file.
  /// </summary>
  [Serializable]
  class DataStore
  {
    private string idAnchor;
    private byte[] receivedUser;
    private byte[] computingIndividual;

    public string IdAnchor
    {
      get { return idAnchor; }
      set { idAnchor = value; }
    }
    public byte[] ReceivedUser
    {
      get { return receivedUser; }
      set { receivedUser = value; }
    }
    public byte[] ComputingIndividual
    {
      get { return computingIndividual; }
      set { computingIndividual = value; }
    }
  }

  class Greca
  {
    # region Variables

    /// <summary>
    /// Shared by all instances and the static helpers; read once when the class is first used.
    /// </summary>
    private static string connStrTaskDB = ConfigurationManager.ConnectionStrings["TaskDB"].ConnectionString;
    private UTF7Encoding utf7 = new UTF7Encoding();
    private SHA1Managed SHA1 = new SHA1Managed();
    private SymmetricAlgorithm codec;
    /// <summary>
    /// Created as a field initializer, so its database lookup runs before either constructor body.
    /// </summary>
    private GrecaA codecAnchor = new GrecaA();


    #region Private Collection

    # region string
    private string idAnchor = string.Empty;
    private string send = string.Empty;
    #endregion

    # region byte[]
    /// <summary>
    /// SHA-1 of this machine's volume serial, computed in Init.
    /// </summary>
    private byte[] computingIndividual;
    /// <summary>
    /// Key hash stored in the anchor row; entered keys and key files are compared against it.
    /// </summary>
    private byte[] receivedBase;
    #endregion
    #endregion    
    #endregion

    public string IdAnchor
    {
      get { return idAnchor; }
    }
    public string Send
    {
      get { return send; }
    }

    /// <summary>
    /// Keeps the given encrypted anchor id only if it decrypts to a number from 1 to the anchor
    /// count; any other value, including one that fails to decrypt or parse, is replaced by a new
    /// random anchor.
    /// </summary>
    public Greca(string idAnchor)
    {
      int code;
      try
      {
        code = int.Parse(codecAnchor.Decrypt(idAnchor));
      }
      catch
      {
        code = 0;
      }
      int anchorCount = AnchorCount();
      if (code > 0 && code <= anchorCount)
        this.idAnchor = idAnchor;
      else
        this.idAnchor = codecAnchor.Encrypt(IdAnchorGen().ToString());
      
      // Decrypting
      Init();
    }
    public Greca()
    {
      // Encrypting
      idAnchor = codecAnchor.Encrypt(IdAnchorGen().ToString());
      
      // Decrypting
      Init();
    }
    /// <summary>
    /// Needs idAnchor set first, and the key and IV must be loaded before send can be decrypted
    /// with them.
    /// </summary>
    private void Init()
    {
      codec = new DESCryptoServiceProvider();

      DbDataRecord record = GetRecordAnchor(int.Parse(codecAnchor.Decrypt(idAnchor.Trim())));
      codec.Key = (byte[])record["key"];
      codec.IV = (byte[])record["iv"];

      send = Decrypt(record["send"].ToString().Trim());
      receivedBase = (byte[])record["hash"];
      computingIndividual = SHA1.ComputeHash(utf7.GetBytes(GetComputingIndividual()));
    }
    /// <summary>
    /// Layout: the anchor string, then the length and bytes of the key hash, then the length and
    /// bytes of the machine hash, all encrypted as one block; CheckKeyFile reads the same fields
    /// back in this order.
    /// </summary>
    public void CreateKeyFile(string receivedUser)
    {
      #region Data Store

      DataStore dataStore = new DataStore();
      dataStore.IdAnchor = idAnchor;
      dataStore.ReceivedUser = SHA1.ComputeHash(utf7.GetBytes(receivedUser));
      dataStore.ComputingIndividual = computingIndividual;

      byte[] buffer;
      using (MemoryStream ms = new MemoryStream())
      {
        BinaryWriter writer = new BinaryWriter(ms);
        writer.Write(dataStore.IdAnchor ?? string.Empty);
        writer.Write(dataStore.ReceivedUser.Length);
        writer.Write(dataStore.ReceivedUser);
        writer.Write(dataStore.ComputingIndividual.Length);
        writer.Write(dataStore.ComputingIndividual);
        writer.Flush();
        ms.Flush();
        buffer = Encrypt(ms.GetBuffer());
      }
      #endregion
      string path = Path.Combine(Directory.GetCurrentDirectory(), @"Data\ProtocolServer.key");

      # region Write File
      using (FileStream fs = File.Create(path))
      {
        fs.Write(buffer, 0, buffer.Length);
        fs.Flush();
      }
      # endregion

    }
    /// <summary>
    /// Returns false when the file cannot be read or when its anchor, machine hash or key hash
    /// differs from this instance's.
    /// </summary>
    public bool CheckKeyFile()
    {
      string path = Path.Combine(Directory.GetCurrentDirectory(), @"Data\ProtocolServer.key");
      byte[] buffer;

      # region Read File
      try
      {
        using (FileStream fs = System.IO.File.OpenRead(path))
        {
          buffer = new byte[fs.Length];
          fs.Read(buffer, 0, buffer.Length);
        }
      }
      catch { return false; }
      # endregion

      #region Convert to `DataStore`
      DataStore dataStore = new DataStore();
      try
      {
        using (MemoryStream inMs = new MemoryStream(Decrypt(buffer)))
        {
          BinaryReader reader = new BinaryReader(inMs);
          DataStore read = new DataStore();
          read.IdAnchor = reader.ReadString();
          read.ReceivedUser = reader.ReadBytes(reader.ReadInt32());
          read.ComputingIndividual = reader.ReadBytes(reader.ReadInt32());
          dataStore = read;
          inMs.Flush();
        }
      }
      catch
      {
      }
      #endregion
      
      // If decryption or parsing failed, dataStore still has a null IdAnchor and this check
      // returns false, so the comparisons below never see null arrays.
      if (!string.Equals(dataStore.IdAnchor, idAnchor)) return false;
      if (!string.Equals(BitConverter.ToString(dataStore.ComputingIndividual), BitConverter.ToString(computingIndividual))) return false;
      // The file holds the hash of the key entered at creation, which must equal the anchor's
      // stored hash.
      if (!string.Equals(BitConverter.ToString(dataStore.ReceivedUser), BitConverter.ToString(receivedBase))) return false;
      return true;
    }
    /// <summary>
    /// Hashes the entered key and compares it with the anchor's stored hash as hex strings.
    /// </summary>
    public bool CheckKey(string received)
    {
      byte[] receivedUser = SHA1.ComputeHash(utf7.GetBytes(received));
      if (!string.Equals(BitConverter.ToString(receivedBase), BitConverter.ToString(receivedUser))) return false;
      return true;
    }
    
    /// <summary>
    /// Encrypt Text (String) to Base64 String;
    /// </summary>
    public string Encrypt(string text)
    {
      // Text is encoded as UTF-7 before DES, and Decrypt uses the same encoding to turn the bytes
      // back into text.
      byte[] buffer = utf7.GetBytes(text);
      byte[] input = Transform(buffer, codec.CreateEncryptor(codec.Key, codec.IV));
      return Convert.ToBase64String(input);
    }
    /// <summary>
    /// Decrypt Base64 String to Text (String);
    /// </summary>
    public string Decrypt(string text)
    {
      // Throws if text is not Base64 or does not decrypt under this anchor's key and IV.
      byte[] buffer = Convert.FromBase64String(text);
      byte[] input = Transform(buffer, codec.CreateDecryptor(codec.Key, codec.IV));
      return utf7.GetString(input);
    }
    
    /// <summary>
    /// Encrypt bytes (byte[]);
    /// </summary>
    public byte[] Encrypt(byte[] input)
    {
      return Transform(input, codec.CreateEncryptor(codec.Key, codec.IV));
    }
    /// <summary>
    /// Decrypt bytes (byte[]);
    /// </summary>
    public byte[] Decrypt(byte[] input)
    {
      return Transform(input, codec.CreateDecryptor(codec.Key, codec.IV));
    }
    # region Transform
    /// <summary>
    /// Runs input through the given encryptor or decryptor in one pass; FlushFinalBlock writes the
    /// final padded block before the bytes are copied out.
    /// </summary>
    public static byte[] Transform(byte[] input, ICryptoTransform cryptoTransform)
    {
      MemoryStream memoryStream = new MemoryStream();
      CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
      cryptoStream.Write(input, 0, input.Length);
      cryptoStream.FlushFinalBlock();
      byte[] bytes = memoryStream.ToArray();
      memoryStream.Close();
      cryptoStream.Close();
      return bytes;
    }
    #endregion

    #region Anchor
    /// <summary>
    /// Number of rows in anchor1, with a connection opened and closed for each call.
    /// </summary>
    private int AnchorCount()
    {
      int anchorCount = 0;
      OleDbConnection conn = new OleDbConnection(connStrTaskDB);
      OleDbCommand cmd = new OleDbCommand();
      cmd.Connection = conn;
      cmd.CommandText = "SELECT COUNT(*) FROM anchor1";

      conn.Open();
      anchorCount = (int)cmd.ExecuteScalar();
      conn.Close();
      return anchorCount;
    }
    private int IdAnchorGen()
    {
      int idAnchor = 0;

      OleDbConnection conn = new OleDbConnection(connStrTaskDB);
      OleDbCommand cmd = new OleDbCommand();
      cmd.Connection = conn;
      cmd.CommandText = "SELECT COUNT(*) FROM anchor1";

      conn.Open();
      int anchorCount = (int)cmd.ExecuteScalar();
      conn.Close();

      RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
      byte[] buffer = new byte[sizeof(int)];
      RNG.GetBytes(buffer);
      // Maps a random 32-bit value into 1..anchorCount: with 10 anchors, -23 gives 3 and 40 gives
      // 0, which becomes 10. A count of zero makes the modulo throw.
      idAnchor = System.Math.Abs(BitConverter.ToInt32(buffer, 0) % anchorCount);
      idAnchor = idAnchor == 0 ? anchorCount : idAnchor;
      return idAnchor;
    }

    /// <summary>
    /// Returns the matching anchor1 row, or null when none matches or the query fails; if several
    /// rows match, the last one read is kept.
    /// </summary>
    public static DbDataRecord GetRecordAnchor(int idAnchor)
    {
      OleDbConnection connection = new OleDbConnection(connStrTaskDB);
      OleDbCommand command = new OleDbCommand();
      command.Connection = connection;
      command.CommandText = "SELECT * FROM anchor1 WHERE id = ?";      
      command.Parameters.Add(new OleDbParameter());
      command.Parameters[0].Value = idAnchor;

      OleDbDataReader reader;
      DbDataRecord record = null;

      try
      {
        #region Connection State
        connection.Open();
        reader = command.ExecuteReader(CommandBehavior.CloseConnection);

        foreach (DbDataRecord dbDataRecord in reader)
        {
          record = dbDataRecord;
        }
        #endregion
      }
      catch { record = null; }
      finally { connection.Close(); }
      return record;
    }
    #endregion

    #region GetVolumeSerial.Mac-Address
    public static string GetComputingIndividual()
    {
      // Picks the lowest drive letter among local disks (WMI drive type 3), skipping A and B: with
      // local disks C and D, C's serial is returned, and an empty string if none qualifies.
      // Starting from Z with a strict comparison means drive Z itself is never chosen.
      string[] sLogicalDrives = Environment.GetLogicalDrives();
      string boottimeDisk = "Z";
      string volumeSerial = string.Empty;

      foreach (string sDrive in sLogicalDrives)
      {
        string sLetter = sDrive.Substring(0, 1).ToUpper();

        if (sLetter.Equals("A") || sLetter.Equals("B"))
          continue;

        string sCode = string.Format("Win32_LogicalDisk.DeviceID=\"{0}:\"", sLetter);
        ManagementObject objVolumeInfo = new ManagementObject(sCode);

        object oVolumeSerialNumber = objVolumeInfo["VolumeSerialNumber"];
        object oDriveType = objVolumeInfo["DriveType"];
        object oSystemName = objVolumeInfo["SystemName"];
        object oVolumeName = objVolumeInfo["VolumeName"];

        if (oVolumeSerialNumber == null || oDriveType == null)
          continue;

        if (oDriveType.ToString() != "3")
          continue;

        if (sLetter.ToString().CompareTo(boottimeDisk) < 0)
        {
          boottimeDisk = sLetter;
          volumeSerial = oVolumeSerialNumber.ToString();
        }
      }
      return volumeSerial.Trim();
    }
    /// <summary>
    /// Hashes the MAC of the first Ethernet interface, or an empty string if there is none, and
    /// returns the SHA-1 as 40 hex digits without the dashes BitConverter puts between bytes.
    /// </summary>
    public static string GetHashMacAddress()
    {
      string macAddress = "";

      foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
      {
        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
        {
          macAddress = networkInterface.GetPhysicalAddress().ToString();
          break;
        }
      }
      SHA1Managed SHA1 = new SHA1Managed();
      UTF7Encoding utf7 = new UTF7Encoding();
      byte[] computingIndividual = SHA1.ComputeHash(utf7.GetBytes(macAddress));
      macAddress = BitConverter.ToString(computingIndividual);

      for (int i = 0; i < macAddress.Length; i++)
      {
        if (char.IsPunctuation(macAddress, i))
        {
          // i-- re-examines the position the next character has shifted into.
          macAddress = macAddress.Remove(i--, 1);
        }
      }

      return macAddress;
    }
    #endregion        
    #region Regedit
    /// <summary>
    /// Stores the start-up folder and the KeyRegedit value under the current user's registry key.
    /// </summary>
    public static void SaveRegedit()
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Exam-SOLLATOR\ProtocolServer");
      try
      {
        key.SetValue("Path", Application.StartupPath);
        string data = KeyRegedit();
        key.SetValue("Greca", data);
      }
      finally
      {
        if (key != null)
        {
          key.Close();
        }
      }
    }
    /// <summary>
    /// Folds the hashed MAC into the volume serial: the serial is read as a hex number, each
    /// 10-digit chunk of the 40-digit hash is added to it as hex, and the sum is returned in
    /// upper-case hex.
    /// </summary>
    public static string KeyRegedit()
    {
      #region Обрабатываем VolumeSerialNumber с Windows Form Application

      string scVCN = Greca.GetComputingIndividual();
      // An empty or non-hex serial makes this throw FormatException.
      Int64 ncVCN = Int64.Parse(scVCN, NumberStyles.HexNumber);
      #endregion

      string snMAC = GetHashMacAddress();
      // 40 hex digits give 4, so the loop covers the whole hash in chunks of 10.
      double dr = (double)(snMAC.Length / 10);
      for (int i = 0; i < (int)Math.Ceiling(dr); i++)
      {
        string wB = snMAC.Substring(i * 10, 10);
        ncVCN += Int64.Parse(wB, NumberStyles.HexNumber);
      }
      return string.Format("{0:X}", ncVCN);
    }
    /// <summary>
    /// Always returns both Greca and Path entries; a missing value gives an empty string, and a
    /// missing key makes OpenSubKey return null, so the exception that follows is caught and both
    /// entries are empty.
    /// </summary>
    public static Dictionary<string, string> LoadRegedit()
    {
      Dictionary<string, string> data = new Dictionary<string, string>();
      RegistryKey key = null;
      try
      {
        key = Registry.CurrentUser.OpenSubKey(@"Software\Exam-SOLLATOR\ProtocolServer");

        string path = (string)key.GetValue("Path");
        path = string.IsNullOrEmpty(path) ? string.Empty : path;

        string greca = (string)key.GetValue("Greca");
        greca = string.IsNullOrEmpty(greca) ? string.Empty : greca;

        data.Add("Greca", greca);
        data.Add("Path", path);
      }
      catch
      {
        data.Add("Greca", string.Empty);
        data.Add("Path", string.Empty);
      }
      finally
      {
        if (key != null) key.Close();
      }
      return data;
    }
    #endregion (End)
  }
  /// <summary>
  /// Codec for the anchor id, keyed by the anchor1 row whose id equals the length of the volume
  /// serial, so the same machine always uses the same row.
  /// </summary>
  class GrecaA
  {
    private UTF7Encoding utf7 = new UTF7Encoding();
    private SymmetricAlgorithm codec;
    int id;

    public GrecaA()
    {
      // An 8-character serial, for example, selects anchor row 8 for the key and IV.
      id = Greca.GetComputingIndividual().Length;
      Init();
    }
    private void Init()
    {
      codec = new DESCryptoServiceProvider();

      DbDataRecord record = Greca.GetRecordAnchor(id);
      codec.Key = (byte[])record["key"];
      codec.IV = (byte[])record["iv"];
    }
    public string Encrypt(string text)
    {
      byte[] buffer = utf7.GetBytes(text);
      byte[] input = Greca.Transform(buffer, codec.CreateEncryptor(codec.Key, codec.IV));
      return Convert.ToBase64String(input);
    }
    public string Decrypt(string text)
    {
      byte[] buffer = Convert.FromBase64String(text);
      byte[] input = Greca.Transform(buffer, codec.CreateDecryptor(codec.Key, codec.IV));
      return utf7.GetString(input);
    }
  }
}
