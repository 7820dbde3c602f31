/*
 * Keeps one process-wide settings object whose string-keyed values live in a Hashtable, while a
 * subclass supplies the file format and the two file paths. Create builds the subclass instance
 * and then calls Reload, which reads the common file first and the user file second, so a Load
 * that assigns into the table lets user values replace common ones with the same key. The indexer
 * records each edit and raises a change flag. SaveUserSettings writes only to the user path and
 * reloads both files when the subclass reports that it wrote. Instance returns null until Create
 * has run.
 */
#region Using Directives 

using System;
using System.Collections;
using System.Windows.Forms;

#endregion

namespace Common
{
  public abstract class AppSettingsBase
  {
    #region Static 

    private static AppSettingsBase instance = null;

    public static AppSettingsBase Create( Type settingsType )
    {
      // IsSubclassOf is false for AppSettingsBase itself, so only a derived type passes; any other
      // type throws InvalidCastException.
      if ( settingsType.IsSubclassOf( typeof( AppSettingsBase ) ) )
      {
        //This clears out the values of the EvverioApplicationSettings for running the application multiple times.
        if ( instance != null )
          instance.SettingsTable.Clear();
        instance = ( AppSettingsBase )Activator.CreateInstance( settingsType );
        // Reload has to follow construction, because SettingsTable stays null until Reload creates
        // it.
        instance.Reload();
      }
      else
      {
        throw new System.InvalidCastException( "type must inherit from ApplicationSettings" );
      }

      return instance;
    }

    public static AppSettingsBase Instance()
    {
      return instance;
    }

    #endregion
    #region Properties
    private bool hasChanges = false;

    [System.Runtime.CompilerServices.IndexerName( "Item" )]
    public Object this[ string name ]
    {
      get
      {
        return SettingsTable[ name ];
      }
      set
      {
        // Null is allowed; a value that is not IConvertible throws before the table or the change
        // flag is touched.
        if ( value != null && !( value is System.IConvertible ) )
        {
          throw new System.InvalidCastException( "value must implement IConvertible" );
        }
        else
        {
          SettingsTable[ name ] = value;
          hasChanges = true;
        }
      }
    }

    protected System.Collections.Hashtable SettingsTable;
    #endregion


    #region Save()
    public static void SaveUserSettings()
    {
      // Create must have run first, because this reads the static instance.
      if ( instance.Save( instance.UserConfigPath ) )
        instance.Reload();
    }


    protected abstract bool Save( string configPath );

    private bool Reload()
    {
      try
      {
        if ( SettingsTable == null )
        {
          SettingsTable = new System.Collections.Hashtable();
        }
        else
        {
          SettingsTable.Clear();
        }

        Load( CommonConfigPath );
        // The result reflects only the user file; the result of the common load is dropped.
        return Load( UserConfigPath );
      }
      finally
      {
        // The finally block clears the flag even when a Load throws, so a freshly loaded table
        // never counts as changed.
        hasChanges = false;
      }
    }
    #endregion

    #region Load()
    protected abstract bool Load( string configPath );
    #endregion

    #region Functions
    protected System.Boolean HasChanges
    {
      get
      {
        return hasChanges;
      }
    }

    protected abstract string CommonConfigPath
    {
      get;
    }

    protected abstract string UserConfigPath
    {
      get;
    }

    public System.Collections.ICollection SettingNames
    {
      get
      {
        return SettingsTable.Keys;
      }
    }
    #endregion
  }
}
