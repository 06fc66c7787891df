using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Media.Capture.Frames;

namespace Evsanix.BarcodePicker
{
    /// <summary>
    /// Helpers for picking a camera by its enclosure panel. A camera whose panel is unknown never
    /// counts as front or back. When nothing matches, the first camera in the collection is the
    /// fallback.
    /// </summary>
    public static class CameraSelection
    {
        /// <summary>
        /// Select the first <see cref="DeviceInformation">camera</see> from the <paramref name="devices">collection</paramref> facing as required by the <paramref name="preference">facing preference</paramref> or the first entry in the collection.
        /// This method is useful in a case when the collection was already obtained and there is no need to enumerate cameras again.
        /// </summary>
        /// <param name="devices">Cameras collection.</param>
        /// <param name="preference">Camera facing preference.</param>
        /// <returns><see cref="DeviceInformation">Camera</see> facing as required by the <paramref name="preference">facing preference</paramref> or the first entry in the collection when there is no camera meeting the <paramref name="preference">facing preference</paramref>.</returns>
        public static DeviceInformation SelectCameraFacingOrDefault(DeviceInformationCollection devices, CameraFacingPreference preference)
        {
            // Any preference other than Back is treated as Front.
            var requiredPanel = preference == CameraFacingPreference.Back ? Panel.Back : Panel.Front;
            // EnclosureLocation is null for cameras that report no enclosure position, for example
            // many external webcams, so it is checked before reading Panel. With an empty
            // collection both lookups give null, so the caller receives null and no exception is
            // thrown here.
            return devices.FirstOrDefault(x => x.EnclosureLocation != null && x.EnclosureLocation.Panel == requiredPanel) ?? devices.FirstOrDefault();
        }

        /// <summary>
        /// Select the first <see cref="DeviceInformation">camera</see> facing <see cref="Panel.Back">back</see> from the <paramref name="devices">collection</paramref> or the first camera in the collection when there is no camera facing <see cref="Panel.Back">back</see>.
        /// This method is useful in a case when the collection was already obtained and there is no need to enumerate cameras again.
        /// </summary>
        /// <param name="devices">Cameras collection.</param>
        /// <returns><see cref="DeviceInformation">Camera</see> facing <see cref="Panel.Back">back</see> or the first entry in the collection when there is no camera facing <see cref="Panel.Back">back</see>.</returns>
        public static DeviceInformation SelectBackFacingCameraOrDefault(DeviceInformationCollection devices)
        {
            return SelectCameraFacingOrDefault(devices, CameraFacingPreference.Back);
        }

        /// <summary>
        /// Select the first <see cref="DeviceInformation">camera</see> facing <see cref="Panel.Front">front</see> from the <paramref name="devices">collection</paramref> or the first camera in the collection when there is no camera facing <see cref="Panel.Front">front</see>.
        /// This method is useful in a case when the collection was already obtained and there is no need to enumerate cameras again.
        /// </summary>
        /// <param name="devices">Cameras collection.</param>
        /// <returns><see cref="DeviceInformation">Camera</see> facing <see cref="Panel.Front">front</see> or the first entry in the collection when there is no camera facing <see cref="Panel.Front">front</see>.</returns>
        public static DeviceInformation SelectFrontFacingCameraOrDefault(DeviceInformationCollection devices)
        {
            return SelectCameraFacingOrDefault(devices, CameraFacingPreference.Front);
        }

        /// <summary>
        /// Enumerate all available cameras and select the one facing the back. If there is no camera facing back, the first one in the enumeration are returned.
        /// </summary>
        /// <returns><see cref="DeviceInformation">Camera</see> facing <see cref="Panel.Back">back</see> or the first entry in the enumeration when there is no camera facing <see cref="Panel.Back">back</see>.</returns>
        /// <exception cref="NoCameraAvailableException">is thrown when there is no cameras available.</exception>
        public static Task<DeviceInformation> FindBackFacingCameraOrDefault()
        {
            return FindCameraFacingOrDefault(CameraFacingPreference.Back);
        }

        /// <summary>
        /// Enumerate all available cameras and select the one facing the front. If there is no camera facing front, the first one in the enumeration are returned.
        /// </summary>
        /// <returns><see cref="DeviceInformation">Camera</see> facing <see cref="Panel.Front">front</see> or the first entry in the enumeration when there is no camera facing <see cref="Panel.Front">front</see>.</returns>
        /// <exception cref="NoCameraAvailableException">is thrown when there is no cameras available.</exception>
        public static Task<DeviceInformation> FindFrontFacingCameraOrDefault()
        {
            return FindCameraFacingOrDefault(CameraFacingPreference.Front);
        }

        /// <summary>
        /// Always enumerates again and overwrites the cached collection, so later GetAllCameras
        /// calls see the latest result.
        /// </summary>
        internal static async Task<DeviceInformationCollection> enumerateAllCameras()
        {
            // Concurrent callers can each run an enumeration; the last one to finish decides what
            // stays cached.
            s_allCameras = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);
            return s_allCameras;
        }

        /// <summary>
        /// Forgets the cached enumeration, so the next GetAllCameras enumerates the cameras again.
        /// </summary>
        public static Task Reset()
        {
            s_allCameras = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Cache of the most recent enumeration; null until the first enumeration completes.
        /// </summary>
        private static DeviceInformationCollection s_allCameras = null;
        /// <summary>
        /// Returns all cameras available on the device. If enumeration of cameras was not performed yet, it will be completed first.
        /// </summary>
        /// <returns>all cameras available on the device</returns>
        public static async Task<DeviceInformationCollection> GetAllCameras()
        {
            // Enumerates only the first time. Cameras attached later stay hidden here until
            // enumerateAllCameras or FindCameraFacingOrDefault runs again.
            if (s_allCameras == null)
            {
                await enumerateAllCameras();
            }
            return s_allCameras;
        }

        /// <summary>
        /// Always does a fresh enumeration and refreshes the cache before choosing a camera.
        /// </summary>
        public static async Task<DeviceInformation> FindCameraFacingOrDefault(CameraFacingPreference preference)
        {
            var camerasList = await enumerateAllCameras();
            return SelectCameraFacingOrDefault(camerasList, preference);
        }
    }
}
