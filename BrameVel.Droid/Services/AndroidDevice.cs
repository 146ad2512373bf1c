/*
 * Implements the IDevice contract on Android: package version and build, the device identifier,
 * network state, the Wi-Fi hardware address, the 24-hour clock setting, and lock task (kiosk)
 * control. Each method fetches what it needs from the application context or
 * Xamarin.Forms.Forms.Context on every call, so the class keeps no state. The kiosk methods branch
 * at API 23 because the lock-task query differs there. They check the current state first, so
 * starting or stopping is only requested when it would change something.
 */
using BrameVel.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Telecom;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Android.Content;
using Xamarin.Essentials;
using Android.App;
using BrameVel;
using BrameVel.Services;
using CommonServiceLocator;
using System.Net.NetworkInformation;
using ZXing.Aztec.Internal;
using Microsoft.AppCenter.Crashes;
using Java.Util;
using Android.OS;
using Android.App.AppSearch;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Text.Format;
using Android.Views;

namespace BrameVel.Droid.Services
{
    public class AndroidDevice : IDevice
    {
        /// <summary>
        /// GetVersion and GetVersionName return the same value, the package's VersionName string.
        /// </summary>
        public string GetVersion()
        {
            var context = Android.App.Application.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            var appVersion = packageInfo.VersionName;
            return appVersion;
        }
        public string GetBuild()
        {
            var context = Android.App.Application.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            // VersionCode is the integer build number, returned as text, so 42 gives "42".
            var build = packageInfo.VersionCode;
            return build.ToString();
        }
        public string GetVersionName()
        {
            var context = Android.App.Application.Context;
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            var appVersion = packageInfo.VersionName;
            return appVersion;
        }
        public string GetIdentifier()
        {
            // Reads the ANDROID_ID secure setting through the Forms context's content resolver and
            // returns it as the platform gives it.
            string androidId = Settings.Secure.GetString(Xamarin.Forms.Forms.Context.ContentResolver, Settings.Secure.AndroidId);
            return androidId;
        }
        public bool IsInternetConnected()
        {
            Android.Net.ConnectivityManager connectivityManager = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            Android.Net.NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            // No active network gives null, which counts as offline; a network that exists but is
            // not connected also yields false.
            bool isOnline = (activeConnection != null) && activeConnection.IsConnected;
            return isOnline;
        }
        public string GetWifiMacaddress()
        {
            // Walks every network interface and uses the first one whose name contains wlan0 and
            // that has a hardware address; interfaces without one are skipped.
            foreach (var netInterface in Java.Util.Collections.List(Java.Net.NetworkInterface.NetworkInterfaces))
            {
                if ((netInterface as Java.Net.NetworkInterface).Name.Contains("wlan0"))
                {
                    byte[] macBytes = (netInterface as Java.Net.NetworkInterface).GetHardwareAddress();
                    if (macBytes == null)
                    {
                        continue;
                    }
                    StringBuilder macAddress = new StringBuilder();
                    foreach (byte b in macBytes)
                    {
                        // Each byte becomes two upper-case hex digits followed by a colon, so
                        // bytes 10 and 255 give "0A:FF:".
                        string hexString = (b & 0xFF).ToString("X2") + ":";
                        if (hexString.Length == 1) { hexString.Insert(0, "0"); }
                        macAddress.Append(hexString);
                    }
                    // Removing the last character drops the trailing colon, so six bytes give 17
                    // characters such as 0A:1B:2C:3D:4E:5F.
                    return macAddress.ToString().Remove(macAddress.Length - 1);
                }
            }
            // Returned when no wlan0 interface has a hardware address.
            return "No MacAddress";
        }
        public bool GetLockedMode()
        {
            var am = (ActivityManager)Android.App.Application.Context.GetSystemService(Context.ActivityService);
            var activity = (MainActivity)Xamarin.Forms.Forms.Context;
            // Below API 23 only the boolean IsInLockTaskMode exists; from API 23 on,
            // LockTaskModeState reports None, Locked or Pinned, and either non-None state counts
            // as locked.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return am.IsInLockTaskMode;
            }
            else
            {
                return am.LockTaskModeState != LockTaskMode.None;
            }
        }
        public void EnableKioskMode()
        {
            var am = (ActivityManager)Android.App.Application.Context.GetSystemService(Context.ActivityService);
            // Lock task is started on the activity itself, so the Forms context must be
            // MainActivity; any other type throws InvalidCastException.
            var activity = (MainActivity)Xamarin.Forms.Forms.Context;
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)  //Android 6\6.0
            {
                if (!am.IsInLockTaskMode)
                {
                    activity.StartLockTask();
                }
            }
            else
            {
                // Starting is requested only when neither locking nor pinning is active, so
                // calling this twice does no harm.
                if (am.LockTaskModeState == LockTaskMode.None)
                {
                    activity.StartLockTask();
                }
            }
        }
        public void DisableKioskMode()
        {
            var am = (ActivityManager)Android.App.Application.Context.GetSystemService(Context.ActivityService);
            var activity = (MainActivity)Xamarin.Forms.Forms.Context;
            if (Build.VERSION.SdkInt < BuildVersionCodes.M) //Android 6\6.0
            {
                if (am.IsInLockTaskMode)
                {
                    activity.StopLockTask();
                }
            }
            else
            {
                // Either active state, locked or pinned, is stopped.
                if (am.LockTaskModeState != LockTaskMode.None)
                {
                    activity.StopLockTask();
                }
            }
        }

        public bool Is24HourFormat()
        {
            // Reads the user's system clock preference from the application context.
            return DateFormat.Is24HourFormat(Android.App.Application.Context);
        }
    }
}
