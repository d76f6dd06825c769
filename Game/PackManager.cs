using System;
using System.IO.Compression;
using BestHTTP;

public class PackManager
{
    private static PackManager _instance;
    public static PackManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PackManager();
            }
            return _instance;
        }
    }

    private HTTPRequest request;

    /// <summary>
    /// Downloads HotUpdatePath + downPath to ResourceFolder + the path without its code. progress
    /// gets the percent as it goes and 100 at the end, then over runs; error runs where it fails.
    /// </summary>
    public void DownPack(string downPath, Action<float> progress, Action over, Action error)
    {
        string outfile = SystemConfig.ResourceFolder + VersionManager.Instance.removeCode(downPath);
        request = new HTTPRequest(new Uri(SystemConfig.HotUpdatePath + downPath), (req, resp) =>
        {
            if (req.State == HTTPRequestStates.Finished && resp.IsSuccess)
            {
                ITools.Ins.SaveBytes(outfile, resp.Data);
                progress(100);
                over();
            }
            else if (req.State != HTTPRequestStates.Aborted)
            {
                error();
            }
        });
        request.OnProgress = (req, downloaded, length) =>
        {
            if (length > 0)
            {
                progress(downloaded * 100f / length);
            }
        };
        request.DisableCache = true;
        request.Send();
    }

    /// <summary>
    /// The pack at ResourceFolder + key is a zip archive: extracts it into ResourceFolder.
    /// </summary>
    public void UnPack(string key, Action over)
    {
        ZipFile.ExtractToDirectory(SystemConfig.ResourceFolder + key, SystemConfig.ResourceFolder, true);
        if (over != null)
        {
            over();
        }
    }

    /// <summary>
    /// Aborts the download under way.
    /// </summary>
    public void StopHttp()
    {
        if (request != null)
        {
            request.Abort();
        }
    }
}
