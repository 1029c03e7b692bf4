/*
 * Opens an absolute http or https URL with the operating system's default handler, choosing how to
 * launch it by platform. IsValidUrl filters the url first. Every failure ends silently without an
 * exception reaching the caller, including an invalid url, an unrecognised platform or a start
 * that fails.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Styles.Avalonia.Controls;

/// <summary>
/// 打开指定的URL
/// </summary>
public static class OpenUrlExtension
{
    /// <summary>
    /// 检查URL是否合法
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private static bool IsValidUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return false;
        }

        // Relative strings such as "/docs" are rejected here, before TryCreate runs.
        if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
        {
            return false;
        }

        if (!Uri.TryCreate(url, UriKind.Absolute, out var absoluteUri))
        {
            return false;
        }


        return absoluteUri.Scheme == Uri.UriSchemeHttp || absoluteUri.Scheme == Uri.UriSchemeHttps;
    }

    /// <summary>
    /// 跨平台打开url(默认浏览器)
    /// 跨平台Core打开指定的URL
    /// </summary>
    /// <param name="url"></param>
    public static void OpenUrl(this string url)
    {
        try
        {
            // 检查url是否合法
            if (!IsValidUrl(url))
            {
                return;
            }

            //Windows打开网页用Process.Start重载
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                var process = new Process();
                // UseShellExecute lets the shell open the URL with its registered handler instead
                // of treating it as an executable path.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = url;
                // Disposing the Process object releases only its handle, and the launched handler
                // keeps running.
                using (process)
                {
                    process.Start();
                }
            }
            else
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // On Linux and macOS the desktop opener command receives the url as its single
                    // argument.
                    Process.Start("xdg-open", url);
                }
                else
                {
                    // Any other platform throws, and the catch below swallows it, so the call
                    // simply does nothing.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                        Process.Start("open", url);
                    else
                        throw new ArgumentException("invalid url: " + url);
                }
            }
        }
        catch (Exception)
        {
            //ignore
        }
    }
}
