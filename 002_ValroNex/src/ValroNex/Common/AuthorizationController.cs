/*
 * On injection, logs in through auth with the id from the currentRaveId call and listens for RPC
 * errors. A version-outdated error opens one system window; closing it calls lorvoza.Update and
 * quits the application. Private static helpers build a local user id string from the C: volume
 * serial number, the first active Ethernet MAC address and the Windows account name.
 */
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Discord;
using ValroNex.Common.Lorvoza;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Common
{
    [InjectableObject]
    internal class AuthorizationController : IDependent
    {
        [Dependency] protected Auth auth;
        [Dependency] protected LorvozaGeneral lorvoza;
        [Dependency] private RpcSystem rpcSystem;
        [Dependency] private UiManager uiManager;
        [Dependency] protected IRpcClient rpc;
        /// <summary>
        /// Keeps repeated version-outdated errors from opening more than one window, since the flag
        /// is never reset.
        /// </summary>
        private bool oldVersionWindowVisible;

        public void OnInjected()
        {
            string raveId = string.Empty;
            raveId = lorvozaRave.currentRaveId();
            auth.Login(raveId);
            rpcSystem.onRrcError += OnRpcError;
        }

        public void SignIn()
        {
            lorvozaRave.presentSignIn();
        }

        private void OnRpcError(ErrorArguments error)
        {
            if (error.errorName.Equals(ErrorArguments.VersionOutdatedError) && !oldVersionWindowVisible)
            {
                oldVersionWindowVisible = true;
                uiManager.ShowSystemWindow(new WindowOptions
                    {
                        Data = new SystemWindow.Data
                        {
                            type = "oldclientversion",
                            OnClose = () =>
                            {
                                lorvoza.Update();
                                Application.Quit();
                            }
                        }
                    }
                    , TargetDialog.NEW);
            }
        }

        /// <summary>
        /// Windows-only P/Invoke; a zero result means the call failed.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
            string PathName,
            StringBuilder VolumeNameBuffer,
            uint VolumeNameSize,
            ref uint VolumeSerialNumber,
            ref uint MaximumComponentLength,
            ref uint FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            uint FileSystemNameSize);

        /// <summary>
        /// Takes only the first Ethernet interface that is up; returns an empty string if there is
        /// none.
        /// </summary>
        private static string GetMacAddress()
        {
            string macAddresses = string.Empty;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                {
                    continue;
                }
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    macAddresses += networkInterface.GetPhysicalAddress();
                    break;
                }
            }

            return macAddresses;
        }

        private static string GetUserName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// Returns the C: volume serial number in decimal, or the literal "disk" when the call
        /// fails.
        /// </summary>
        private static string GetVolumeId()
        {
            uint serNum = 0;
            uint maxCompLen = 0;
            var volLabel = new StringBuilder(256); // Label
            uint volFlags = 0;
            var fsName = new StringBuilder(256); // File System Name

            long result = GetVolumeInformation("C:\\",
                volLabel, (uint) volLabel.Capacity,
                ref serNum, ref maxCompLen,
                ref volFlags,
                fsName, (uint) fsName.Capacity);

            if (result != 0)
            {
                return serNum.ToString();
            }

            return "disk";
        }

        /// <summary>
        /// Joins the three parts with no separators, so an empty MAC address simply drops out.
        /// </summary>
        private static string CreateLocalUserId()
        {
            string volumeId = GetVolumeId();
            string macAddress = GetMacAddress();
            string userName = GetUserName();
            return volumeId + macAddress + userName;
        }
    }
}
