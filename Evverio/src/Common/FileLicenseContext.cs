using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
namespace Common
{
  /// <summary>
  /// define where a license is stored and how to fetch it
  /// </summary>
  /// <remarks>
  /// define where a license is stored and how to fetch it
  /// </remarks> 
  public class FileLicenseContext : System.ComponentModel.LicenseContext
  {
    /// <summary>
    /// FileLicenseContext
    /// </summary>
    /// <remarks>
    /// FileLicenseContext
    /// </remarks> 
    public FileLicenseContext()
    {
    }

    /// <summary>
    /// GetSavedLicenseKey
    /// </summary>
    /// <remarks>
    /// GetSavedLicenseKey
    /// </remarks> 
    /// <returns>license key</returns>
    public override String GetSavedLicenseKey(Type type, Assembly resourceAssembly)
    {
      string rc = null;

      string path = string.Format("{0}\\{1}.lic", System.IO.Path.GetDirectoryName(Application.CommonAppDataPath), Application.ProductName);

      StreamReader sr = null;
      try
      {
        if (File.Exists(path))
          sr = new StreamReader(path);
        else
          sr = new StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Evverio.Evverio.lic"));

        rc = sr.ReadLine();
      }
      catch
      {
        rc = null;
      }
      finally
      {
        if (sr != null)
          sr.Close();
      }

      return rc;
    }

    /// <summary>
    /// SetSavedLicenseKey
    /// </summary>
    /// <remarks>
    /// SetSavedLicenseKey
    /// </remarks> 
    public override void SetSavedLicenseKey(Type type, String key)
    {
      string path = string.Format("{0}\\{1}.lic", System.IO.Path.GetDirectoryName(Application.CommonAppDataPath), Application.ProductName);

      if (key == null)
      {
        if (File.Exists(path))
        {
          try { File.Delete(path); }
          catch { }
        }
      }
      else
      {
        StreamWriter sw = null;
        try
        {
          sw = new StreamWriter(path);
          sw.WriteLine(key);
          sw.Flush();
        }
        finally
        {
          if (sw != null)
            sw.Close();
        }
      }
    }
  }
}
