/*
 * Declares the delegate types in this namespace for commands that take one argument: a file name,
 * a directory or recording path, a stream string, a frame number or an on/off flag. Those for
 * opening a file, the external window, mark import and equirectangular streaming to disk return a
 * bool; the others return nothing.
 */
namespace BaseApplication
{
  using System.Runtime.CompilerServices;

  using Core.Displays.Interfaces;
  using Core.Utils.Types;
  using Core.Utils;

  public delegate void AddFileDelegate(string filename);

  public delegate void GotoFrameDelegate(int frameNr);

  public delegate void OpenDirectoryDelegate(string path);

  public delegate bool OpenFileDelegate(string filename);

  public delegate void OpenStreamDelegate(string stream);

  public delegate void SaveViewDelegate(string filename);

  public delegate bool SetExternalWindowDelegate(bool enable);

  public delegate void SetFDOProviderDelegate(bool enable);

  public delegate void SetInmeterDelegate(bool enable);

  public delegate bool SetMarkImportDelegate(bool enable);

  public delegate void SetRecorderStatusDelegate(bool enable);

  public delegate void SetRecordingPathDelegate(string path);

  public delegate bool SetStreamEquirerectangularToDiskDelegate(bool enable);

  public delegate void SetUpdateTumbnailviewDelegate(bool disable);

  public delegate void SetVideoExportDelegate(bool enable);

  public delegate void SetVirtualCamDelegate(bool enable);
}
