using System;
using System.Globalization;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace Common
{
  /// <summary>
  /// provide a license
  /// </summary>
  /// <remarks>
  /// provide a license
  /// </remarks> 
  public class EncryptedLicense : System.ComponentModel.License
  {
    private string licenseKey = string.Empty;
    private Type licensedType = null;

    protected string customerName = string.Empty;
    protected Int16 licenseType = 0;
    protected Int16 version = 0;
    protected DateTime expirationDate = System.IO.File.GetCreationTime(System.IO.Path.GetDirectoryName(Application.CommonAppDataPath));

    public EncryptedLicense()
    {
    }

    public EncryptedLicense(string key, Type type)
    {
      this.Initialize(key, type);
    }

    protected void Initialize(string key, Type type)
    {
      this.licenseKey = key;
      this.licensedType = type;

      try
      {
        this.DecodeKey();
      }
      catch
      {
        throw new System.ComponentModel.LicenseException(type);
      }
    }

    private void DecodeKey()
    {
      // Decrypt the LicenseKey to a binary stream
      System.Security.Cryptography.Rijndael rijndael = new RijndaelManaged();
      MemoryStream ms = new MemoryStream(Convert.FromBase64String(this.licenseKey));
      MemoryStream tms = ms;
      CryptoStream cs = new System.Security.Cryptography.CryptoStream(tms, rijndael.CreateDecryptor(Encoding.ASCII.GetBytes(string.Intern(StringDecryptor.Decrypt("", 1432214357))), Encoding.ASCII.GetBytes(string.Intern(StringDecryptor.Decrypt("", 1499180940)))), System.Security.Cryptography.CryptoStreamMode.Read);
      BinaryReader br = new BinaryReader(cs, Encoding.ASCII);

      // validate the string that represents Evverio
      string n = br.ReadString().Trim();
      string key = String.Format("32785{0}1", this.licensedType.Name.ToUpper());
      if (n != key)
      {
        throw new System.Exception();
      }

      // read the customer name, license type and version
      this.customerName = br.ReadString().Trim();
      this.licenseType = br.ReadInt16();
      this.version = br.ReadInt16();

      // extract the creation date from our magic date
      this.expirationDate = (new DateTime(2004, 1, 1)).AddDays(br.ReadInt16());

      ms.Close();
    }

    public override void Dispose()
    {
    }

    /// <summary>
    /// get Evverio license key
    /// </summary>
    /// <remarks>
    /// get Evverio license key
    /// </remarks> 
    public override String LicenseKey
    {
      get
      {
        return this.licenseKey;
      }
    }

    /// <summary>
    /// get customer name
    /// </summary>
    /// <remarks>
    /// get customer name
    /// </remarks> 
    public string CustomerName
    {
      get
      {
        return this.customerName;
      }
    }

    /// <summary>
    /// get Evverio license
    /// </summary>
    /// <remarks>
    /// get Evverio license
    /// </remarks> 
    public virtual string LicenseDescription
    {
      get
      {
        switch (this.licenseType)
        {
          case -1:
            return "Enterprise License";
          case 0:
            return "Shareware License";
          case 1:
            return "Single User License";
          default:
            return this.licenseType.ToString() + " User License";
        }
      }
    }

    /// <summary>
    /// get the licence type: 0 for the evaluation licence, -1 enterprise, else the user count
    /// </summary>
    public Int16 Level
    {
      get
      {
        return this.licenseType;
      }
    }

    /// <summary>
    /// get Evverio version
    /// </summary>
    /// <remarks>
    /// get Evverio version
    /// </remarks> 
    public Int16 Version
    {
      get
      {
        return this.version;
      }
    }

    /// <summary>
    /// get expiration date
    /// </summary>
    /// <remarks>
    /// get expiration date
    /// </remarks> 
    public DateTime ExpirationDate
    {
      get
      {
        return this.expirationDate;
      }
    }
  }

  /// <summary>
  /// provide a license for Evverio
  /// </summary>
  /// <remarks>
  /// provide a license for Evverio
  /// </remarks> 
  public class HDLicenseProvider : System.ComponentModel.LicenseProvider
  {
    /// <summary>
    /// HDLicenseProvider
    /// </summary>
    /// <remarks>
    /// HDLicenseProvider
    /// </remarks> 
    public HDLicenseProvider()
    {
    }

    /// <summary>
    /// GetLicense
    /// </summary>
    /// <remarks>
    /// GetLicense
    /// </remarks> 
    /// <returns>License</returns>
    public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, object instance, bool allowExceptions)
    {
      System.ComponentModel.License rc = null;

      String key = context.GetSavedLicenseKey(type, null);

      if (key != null)
      {
        try
        {
          rc = new Common.EncryptedLicense(key, type);
        }
        catch
        {
          throw new System.ComponentModel.LicenseException(type, instance, "License Key is invalid");
        }
      }
      else
      {
        rc = new Common.EvaluationLicense();
      }

      return rc;
    }
  }

  /// <summary>
  /// no license for Evverio - evaluation version
  /// </summary>
  /// <remarks>
  /// no license for Evverio - evaluation version
  /// </remarks> 
  public class EvaluationLicense : EncryptedLicense
  {
    static bool expired = false;

    public EvaluationLicense()
      : base()
    {
      Calendar gc = new GregorianCalendar();

      //Expired? 
      if (gc.AddDays(this.ExpirationDate, 20).CompareTo(DateTime.Now) < 0 && (expired == false))
      {
        expired = true; //yes then toggle the flag so we dont keep prompting the user every time they 

        Evverio.frmAppSettings f = new Evverio.frmAppSettings();
        f.License = this;
        f.ShowDialog(null);
        if ((object)f.License != (object)this)
        {
          this.Initialize(f.License.LicenseKey, typeof(Evverio.Evverio));
          System.ComponentModel.LicenseManager.CurrentContext.SetSavedLicenseKey(typeof(Evverio.Evverio), this.LicenseKey);
          expired = false;
          return;
        }

        if (gc.AddDays(this.ExpirationDate, 30).CompareTo(DateTime.Now) < 0)
        {
          string m = "You must purchase a license to continue using HD Evverio";
          System.Windows.Forms.MessageBox.Show(m, "Evaluation Expired", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          System.Environment.Exit(-1);
        }
      }
    }

    public override string LicenseDescription
    {
      get
      {
        if (expired == true)
          return "LICENSE EXPIRED";
        else
          return base.LicenseDescription;
      }
    }
  }
}
