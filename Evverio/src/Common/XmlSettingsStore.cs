/*
 * Stores settings as an XML file whose root element carries the product name. A dotted key such as
 * "Window.Size" becomes nested section elements holding a Setting element named by the last part,
 * with the value's type in an attribute and the value as text. Save rebuilds the whole document
 * from the table, and writes it only when there are changes. Load walks the file, tracks the
 * current section path and converts each value back to its recorded type. The common file sits
 * beside the per-version common app-data folder and the user file beside the per-version local
 * user folder.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;

namespace Common
{
  public class XmlSettingsStore : AppSettingsBase
  {
    #region Save()

    /// <summary>
    /// Save
    /// </summary>
    /// <remarks>
    /// Save
    /// </remarks> 
    /// <param name="configPath">path to file</param>
    /// <returns>bool</returns>
    protected override bool Save(string configPath)
    {
      XmlTextWriter writer = null;
      bool rc = false;

      try
      {
        // With no changes nothing is written and false is returned, so SaveUserSettings skips its
        // reload.
        if (HasChanges)
        {
          XmlDocument doc = new XmlDocument();
          doc.AppendChild(doc.CreateElement(Application.ProductName));

          foreach (DictionaryEntry var in SettingsTable)
          {
            // Null values are skipped and so drop out of the saved file.
            if (var.Value == null)
              continue;

            string[] sections = ((string)var.Key).Split('.');
            Type t = var.Value.GetType();

            XmlNode parent = doc.DocumentElement;
            XmlNode newnode;
            XmlAttribute att;

            if (sections.Length > 1)
            {
              // SelectSingleNode reuses an existing section, so "A.B" and "A.C" end up under a
              // single A element.
              for (int i = 0; i < sections.Length - 1; i++)
              {
                newnode = parent.SelectSingleNode(sections[i]);

                if (newnode == null)
                  newnode = parent.AppendChild(doc.CreateElement(sections[i]));

                parent = newnode;
              }
            }
            else
            {
              newnode = null;
              att = null;
            }

            newnode = doc.CreateElement("Setting");

            att = doc.CreateAttribute("name");
            att.Value = sections[sections.Length - 1];
            newnode.Attributes.Append(att);

            att = doc.CreateAttribute("type");
            // The full type name plus the simple assembly name form a string that Type.GetType in
            // Load can resolve.
            att.Value = string.Format("{0}, {1}", t.FullName, t.Assembly.FullName.Split(',')[0]);
            newnode.Attributes.Append(att);

            newnode.InnerText = Convert.ToString(var.Value);

            parent.AppendChild(newnode);

          }

          // The whole document overwrites the file at configPath.
          writer = new XmlTextWriter(configPath, System.Text.Encoding.UTF8);
          doc.WriteTo(writer);
          rc = true;
        }

        return rc;
      }
      finally
      {
        if (writer != null)
        {
          writer.Close();
        }
      }
    }
    #endregion

    #region Load()

    /// <summary>
    /// Load
    /// </summary>
    /// <remarks>
    /// Load
    /// </remarks> 
    /// <returns>bool</returns>
    protected override bool Load(string configPath)
    {
      XmlTextReader reader = null;
      bool rc = false;

      try
      {
        // A missing file gives false; an existing file gives true even if parsing fails later,
        // because the outer catch swallows the error.
        rc = File.Exists(configPath);

        if (rc)
        {
          reader = new XmlTextReader(configPath);
          reader.XmlResolver = null;
          reader.MoveToContent();
          // A root element whose name differs from the product name throws here, and the outer
          // catch then leaves the table without values from this file.
          reader.ReadStartElement(Application.ProductName);

          StringBuilder sectionbuilder = new StringBuilder();
          while (!reader.EOF)
          {
            reader.MoveToContent();

            // ReadElementString already moves past the Setting element, so the loop continues
            // without another Read.
            if (reader.LocalName == "Setting")
            {
              try
              {
                string type = reader.GetAttribute("type");
                // A setting whose type cannot be found or whose text cannot be converted is
                // skipped silently.
                SettingsTable[string.Format("{0}{1}", sectionbuilder.ToString(), reader.GetAttribute("name"))] = Convert.ChangeType(reader.ReadElementString(), Type.GetType(type, true));
              }
              catch { }
              continue;
            }
            else if (reader.IsStartElement())
            {
              // Inside Window, the prefix becomes "Window.", so a Setting named Size is stored as
              // "Window.Size".
              sectionbuilder.Append(reader.LocalName);
              sectionbuilder.Append('.');
            }
            else if (sectionbuilder.Length > 0)
            {
              // At the end tag the element name and its dot are cut off, so "Window." loses 7
              // characters; an empty prefix at the root's end tag is left alone.
              sectionbuilder.Length = sectionbuilder.Length - (reader.LocalName.Length + 1);             
            }

            reader.Read();
          }
        }
      }
      catch { }
      finally
      {
        if (reader != null)
          reader.Close();
      }

      return rc;
    }
    #endregion

    #region Functions

    protected override string CommonConfigPath
    {
      get
      {
        return string.Format("{0}\\{1}.config", Path.GetDirectoryName(Application.CommonAppDataPath), Application.ProductName);
      }
    }

    protected override string UserConfigPath
    {
      get
      {
        return string.Format("{0}\\{1}.config", Path.GetDirectoryName(Application.LocalUserAppDataPath), Application.ProductName);
      }
    }
    #endregion
  }

}
