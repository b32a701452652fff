/*
 * Static helpers shared by the app's pages: clearing the app's file folder, date and number
 * formatting, location and Google Play services checks, map info text and marker icons, runtime
 * permission requests, HTTP download with retries, photo and video capture or picking, script
 * checks on text, and QR scanning. The permission helpers gate the media methods: camera capture
 * needs camera permission, while picking needs photo and then storage permission. Captured or
 * picked photos that are saved go through MediaUtility, which resizes them to fit 1500x1500 and
 * JPEG-encodes them at a quality chosen by GetCompresstionQuality from the original byte length.
 * Every capture and pick method shares the static isInProcess flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using CyvoBex.Pages.UC;
using CyvoBex.Models;
using Zenvilix.Libs.Converters;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using CyvoBex.Resources;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.PushNotification;
using Plugin.Permissions;
using SkiaSharp;
using System.Threading;

namespace CyvoBex.Commons
{
 
    public partial class Utility
    {
        /// <summary>
        /// Shared by every capture and pick method: set just before the camera or picker opens and
        /// cleared when bytes or a path are produced, or when the user cancels. Callers read it
        /// through getImageProcessStatus.
        /// </summary>
        static bool isInProcess = false;
        public Utility()
        {
        }

        enum ConnectionResult
        {
            /// <summary>
            /// Mirrors the integer status codes of Google Play services' ConnectionResult;
            /// CheckGoogleMapInitialized compares the platform result only against Success.
            /// </summary>
            Success = 0,
            ServiceMissing = 1,
            ServiceVersionUpdateRequired = 2,
            ServiceUpdating = 18,
        }


        /*
        * Clear All File in App
        */
        public static void ClearAppFile()
        {
            // Only the contents are removed: files and subfolders under CyvoBexFile go, the CyvoBexFile
            // folder itself stays. Nothing happens if it does not exist.
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CyvoBexFile");
            if (System.IO.Directory.Exists(path.ToString()))
            {
                foreach (string file in System.IO.Directory.GetFiles(path))
                {
                    System.IO.File.Delete(file);
                }
                foreach (string subDirectory in System.IO.Directory.GetDirectories(path))
                {
                    // The recursive flag removes each subfolder together with everything nested
                    // inside it.
                    System.IO.Directory.Delete(subDirectory, true);
                }
            }
        }

        /// <summary>
        /// Return string of DateTime with input format
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <param name="regex">Format</param>
        /// <returns>String</returns>
        public static string FormatDateTime(DateTime? dt, string regex)
        {
            // A null date yields an empty string rather than null.
            if (!dt.HasValue)
            {
                return "";
            }

            string format = regex;

            // For Turkish or Thai device languages a pattern containing "/" is formatted with
            // en-US. In a custom pattern "/" is replaced by the culture's date separator, so tr-TR
            // would print "." in its place and th-TH would count years in the Buddhist calendar;
            // en-US keeps "/" and the Gregorian year.
            if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.tr || GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th)
            {
                if (!String.IsNullOrEmpty(format) && format.Contains("/"))
                {
                    return dt?.ToString(format, new System.Globalization.CultureInfo("en-US"));
                }
            }
            // Other languages, and patterns without "/", use the culture returned by
            // PlatformCulture.getCurrentLanguageCode().
            return dt?.ToString(format, PlatformCulture.getCurrentLanguageCode());
        }

        public static string FormatNumber(object value, object parameter = null)
        {
            if (value == null)
            {
                return "";
            }
            // The default pattern groups thousands and shows at least one and at most six
            // decimals: 1234567.5 gives "1,234,567.5" and 12 gives "12.0" under a culture with
            // comma grouping and a dot decimal.
            string format = "##,###,##0.0#####";
            // The parameter is cast, not converted, so a non-string parameter throws
            // InvalidCastException; null or empty keeps the default pattern.
            if (!string.IsNullOrEmpty((string)parameter))
            {
                format = (string)parameter;
            }
            // The value goes through its string form and double.Parse with the current culture, so
            // text that is not a number throws FormatException.
            return double.Parse(value.ToString()).ToString(format);
        }

        public static async Task<bool> CheckLocationServiceAsync()
        {
            // Returns false straight away on devices where the geolocator plugin is not supported.
            if (!CrossGeolocator.IsSupported)
                return false;

			if (Device.RuntimePlatform == Device.Android)
			{
				// On Android the location permission prompt runs before the enabled check below;
				// its bool result is not examined, so the outcome rests only on
				// IsGeolocationEnabled.
				await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>();
			}

			if (!CrossGeolocator.Current.IsGeolocationEnabled)
			{
				// With location services switched off an ImageBox is shown and the caller gets
				// false.
				ImageBox imageBox = new ImageBox();
				imageBox.Show();
				return false;
			}
			return true;
        }

        public static bool CheckGoogleMapInitialized()
        {
            // check Google map service support
            var status = Xamarin.Forms.DependencyService.Get<IInitMap>().GetGooglePlayServicesStatus();
            // Any non-Success code shows the dialog and returns false without initializing the
            // map, so callers must not build map views on a false result.
            if (status != (int)ConnectionResult.Success)
            {
                MessageBox.Show("",
                    AppResources.GooglePlayServicesMsg_Body,
                    MessageBox.ButtonType.OK,
                    ((instance, result) =>
                    {
                        // The Play Store page opens when the dialog reports OK.
                        if (result == MessageBox.MessageResult.OK)
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.google.android.gms"));
                        }
                    }),
                    align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            else
            {
                // Initialization runs only after Play services report Success.
                Xamarin.Forms.DependencyService.Get<IInitMap>().InitGoogleMap();
                return true;
            }
        }
        /// <summary>
        /// Builds a multi-line text block in a fixed order; each field is first turned into display
        /// text by MapView_KeyValueConverter, with the converter parameter selecting the label. A
        /// null machine gives an empty string.
        /// </summary>
        public static string GetMachineInformationOnMap(Machine machine)
        {
            string result = "";
            if (machine == null)
                return result;
            MapView_KeyValueConverter converter = new MapView_KeyValueConverter();
            string serialNumber = (string)converter.Convert(machine.DisplaySerialNumber, null, "DisplaySerialNumber", null);
            string information = (string)converter.Convert(machine.CustomerManagementName, null, "UC_MapView_CustomerNameBranch_Name", null);
            string scmModel = (string)converter.Convert(machine.ScmModel, null, "UC_MapView_Model", null);
            string hours = (string)converter.Convert(machine.HourMeter, null, "UC_MapView_HourMeter", null);
            string fuelLevel = (string)converter.Convert(machine.FuelLevel, null, "UC_MapView_FuelLevel", null);
            string latestCommu = (string)converter.Convert(machine.LastestUtcCommonDate, null, "UC_MapView_LatestCommu", null);
            string defLevel = (string)converter.Convert(machine.DefLevel, null, "UC_MapView_DEFLevel", null);
            string address = (string)converter.Convert(machine.LatestLocation, null, "UC_MapView_Address", null);
            // IDO and Keido are joined with a comma and converted as one value.
            string latLong = (string)converter.Convert($"{machine.IDO},{machine.Keido}", null, "UC_MapView_LatLong", null);
            result += serialNumber;
            result += Environment.NewLine + information;
            result += Environment.NewLine + scmModel;
            result += Environment.NewLine + hours;
            // The category picks the middle lines: 1 adds fuel and latest communication, 2 adds
            // fuel, latest communication and DEF level, 3 adds only latest communication, and any
            // other value adds none. Category 3 therefore yields seven lines: serial,
            // customer/branch, model, hours, latest communication, address, lat/long.
            switch (machine.MachineModelCategory)
            {
                case 1:
                    result += Environment.NewLine + fuelLevel;
                    result += Environment.NewLine + latestCommu;
                    break;
                case 2:
                    result += Environment.NewLine + fuelLevel;
                    result += Environment.NewLine + latestCommu;
                    result += Environment.NewLine + defLevel;
                    break;
                case 3:
                    result += Environment.NewLine + latestCommu;
                    break;
            }
            result += Environment.NewLine + address;
            result += Environment.NewLine + latLong;
            return result;
        }
        /// <summary>
        /// Get machine icon by iconType.
        /// </summary>
        /// <param name="machineType">The machine type.</param>
        /// <returns></returns>
        public static ImageModel GetMachineIconByIconType(string machineType)
        {
            // Linear search returning the first ImageModel whose IconType equals the argument; an
            // empty or null list, or no match, gives null.
            if (GlobalData.MachineTypeImage == null || GlobalData.MachineTypeImage.Count == 0)
            {
                return null;
            }
            foreach (var item in GlobalData.MachineTypeImage)
            {
                if (item.IconType.Equals(machineType))
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Get alert icon by level.
        /// </summary>
        /// <param name="alertLevel">The alert level.</param>
        /// <returns></returns>
        public static ImageModel GetAlertIconByLevel(string alertLevel)
        {
            // Same first-match search as GetMachineIconByIconType, over the alert level icon list.
            if (GlobalData.AlertLevelMIconList == null || GlobalData.AlertLevelMIconList.Count == 0)
            {
                return null;
            }
            foreach (var item in GlobalData.AlertLevelMIconList)
            {
                if (item.IconType.Equals(alertLevel))
                {
                    return item;
                }
            }
            return null;
        }
        public static void UpdateMapTypeDisplay(Xamarin.Forms.GoogleMaps.MapType mapType)
        {
            GlobalData.MapType = mapType;
            // The enum's name is persisted, so MapType.Hybrid is stored as "Hybrid".
            Settings.RememberMaptype = mapType.ToString();
        }
        /// <summary>
        /// Checks the Xamarin.Essentials permission and prompts only when it is not yet granted. If
        /// the platform says a rationale should be shown, the method returns false without
        /// prompting, so a user who denied once on Android gets no dialog. Any exception is logged
        /// and reported as false.
        /// </summary>
        public static async Task<bool> RequestPermissionsAsync<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<TPermission>();
                if (status != Xamarin.Essentials.PermissionStatus.Granted)
                {
                    if (Permissions.ShouldShowRationale<TPermission>())
                    {
                        return false;
                    }
                    else
                    {
                        status = await Permissions.RequestAsync<TPermission>();
                    }
                }
                if (status == Xamarin.Essentials.PermissionStatus.Granted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.Message, ex);
                return false;
            }
        }
        public static async Task<bool> RequestPermissionStorageAsync()
        {
            // The enum value is used only for the rationale query; check and request go through
            // the typed StoragePermission.
            Plugin.Permissions.Abstractions.Permission permisstion = Plugin.Permissions.Abstractions.Permission.Storage;

            try
            {
                // Same check, rationale, request sequence as RequestPermissionsAsync, but through
                // Plugin.Permissions.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();

                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permisstion))
                    {
                        return false;
                    }

                    status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.Message, ex);
                return false;
            }
        }
        public static async Task<bool> RequestPermissionPhotoAsync()
        {
            // Same flow as RequestPermissionStorageAsync, applied to photo library access.
            Plugin.Permissions.Abstractions.Permission permisstion = Plugin.Permissions.Abstractions.Permission.Photos;

            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<PhotosPermission>();

                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permisstion))
                    {
                        return false;
                    }

                    status = await CrossPermissions.Current.RequestPermissionAsync<PhotosPermission>();
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.Message, ex);
                return false;
            }
        }
        public static async Task<bool> RequestPermissionCameraAsync()
        {
            // Same flow as RequestPermissionStorageAsync, applied to the camera.
            Plugin.Permissions.Abstractions.Permission permisstion = Plugin.Permissions.Abstractions.Permission.Camera;
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>();
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permisstion))
                    {
                        return false;
                    }

                    status = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Each value that parses as a JSON array is stored as a real array; any other value,
        /// including a JSON object string, stays a plain string. Example:
        /// {"ids":"[1,2]","name":"a"} becomes {"ids":[1,2],"name":"a"}.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject DictionaryToJson(Dictionary<string, string> dic)
        {
            Newtonsoft.Json.Linq.JObject result = new Newtonsoft.Json.Linq.JObject();
            foreach (var item in dic)
            {
                try
                {
                    var jArrtemp = Newtonsoft.Json.Linq.JArray.Parse(item.Value);
                    result.Add(item.Key, jArrtemp);
                }
                catch
                {
                    result.Add(item.Key, item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches the body as bytes with a fresh HttpClient, a three-minute timeout and a no-cache
        /// header. A response other than 200 returns null without retrying; only exceptions retry.
        /// </summary>
        public static async Task<byte[]> DownloadFromUrl(string url, int? tryCnt = null)
        {
            try
            {
                using HttpClient _httpClient = new HttpClient
                {
                    Timeout = TimeSpan.FromMinutes(3),
                };
                _httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue
                {
                    NoCache = true
                };
                using HttpResponseMessage httpResponse = await _httpClient.GetAsync(url);
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    return await httpResponse.Content.ReadAsByteArrayAsync();
                }
                return null;
            }
            catch (Exception ex)
            {
                // The retry count climbs null, 1, 2, 3, 4 and stops at 4, so one call makes at
                // most five attempts with no delay between them; a caller passing 4 gets a single
                // attempt.
                if (tryCnt == null || tryCnt < 4)
                {
                    return await DownloadFromUrl(url, (tryCnt != null ? tryCnt + 1 : 1));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Lets pages see whether a capture or pick is still under way.
        /// </summary>
        public static bool getImageProcessStatus()
        {
            return isInProcess;
        }


        /// <summary>
        /// Maps an image's byte length to a JPEG quality, lower for larger inputs. Boundaries are
        /// exclusive upper limits: 299,999 bytes gives 0.8, 300,000 gives 0.6, 1,200,000 gives
        /// 0.35.
        /// </summary>
        public static float GetCompresstionQuality(int lenght)
        {
            float compresstionQuality;
            if (lenght < 300000)
            {
                //300kb
                compresstionQuality = 0.8f;
            }
            else if (lenght < 500000)
            {
                //500 kb
                compresstionQuality = 0.6f;
            }
            else if (lenght < 1000000)
            {
                //500 kb -1Mb
                compresstionQuality = 0.4f;
            }
            else if (lenght < 1500000)
            {
                //1Mb-1.5Mb
                compresstionQuality = 0.35f;
            }
            else if (lenght < 2000000)
            {
                //1.5Mb-2Mb
                compresstionQuality = 0.3f;
            }
            else
            {
                // 2,000,000 bytes and above.
                compresstionQuality = 0.2f;
            }
            return compresstionQuality;
        }

        /// <summary>
        /// Returns the raw, unresized bytes of a camera shot or a gallery photo, or null when
        /// permission, device support or the user's choice stops it.
        /// </summary>
        public static async Task<byte[]> GetImageAsync(bool isUsingCamera = false, int? MaxWidthHeight = null)
        {

            if (isUsingCamera)
            {

                if (!await RequestPermissionCameraAsync())
                {
                    return null;
                }
                if (!CrossMedia.Current.IsTakePhotoSupported)
                {
                    return null;
                }
                if (!isInProcess)
                {
                    isInProcess = true;
                }
                MediaFile file = null;
                // The argument only chooses this branch; the capture is capped at 2000 pixels
                // whatever value is passed.
                if(MaxWidthHeight.HasValue)
                {
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = 2000
                    });
                }
                else
                {
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        PhotoSize = PhotoSize.Full,
                    });
                }
              

                // A null file means the camera was closed without a shot, so the flag is cleared
                // before returning.
                if (file == null)
                {
                    isInProcess = false;
                    return null;
                }
                    using (MemoryStream memory = new MemoryStream())
                    {
                        // The stream is taken from the MediaFile, copied into memory and released;
                        // the bytes are returned as captured.
                        Stream stream = file.GetStream();
                        file.Dispose();
                        stream.CopyTo(memory);
                        stream.Dispose();
                        isInProcess = false;
                        return memory.ToArray();
                    }                 
            }
            else
            {
                // Gallery access needs both photo and storage permission, checked in that order.
                if (!await RequestPermissionPhotoAsync())
                {
                    return null;
                }
                if (!await RequestPermissionStorageAsync())
                {
                    return null;
                }

                // Support is checked through CrossMedia, but the picking itself goes through
                // Xamarin.Essentials' MediaPicker.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    return null;
                }

                if (!isInProcess)
                {
                    isInProcess = true;
                }

                var file = await MediaPicker.PickPhotoAsync();
                if (file == null)
                {
                    isInProcess = false;
                    return null;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    using (var stream = await file.OpenReadAsync())
                    {
                        stream.CopyTo(ms);
                    }

                    isInProcess = false;
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Captures a photo, re-encodes it as a compressed JPEG saved under fileName plus ".jpg",
        /// removes the camera's own file and returns the saved path. Any exception clears the flag
        /// and yields null.
        /// </summary>
        public static async Task<string> TakePhoto(string fileName = null, string Directory = null, int? _MaxWidthHeight = null)
        {
            try
            {
                if (!await RequestPermissionCameraAsync())
                {
                    return null;
                }
                if (!CrossMedia.Current.IsTakePhotoSupported)
                {
                    return null;
                }
                if (!isInProcess)
                {
                    isInProcess = true;
                }
                MediaFile file = null;
                string path = "";
                // With a size given the camera caps the longer side at that value; otherwise the
                // photo is taken at full size.
                if(_MaxWidthHeight.HasValue)
                {
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = _MaxWidthHeight,
                        Name = fileName,
                        Directory = Directory
                    });
                }
                else
                {
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        PhotoSize = PhotoSize.Full,
                        Name = fileName,
                        Directory = Directory
                    });
                }


                if (file == null)
                {
                    isInProcess = false;
                    return null;
                }
                var filePath = file.Path;
                using (MemoryStream ms = new MemoryStream())
                {
                    file.GetStream().CopyTo(ms);
                    var bytes = ms.ToArray();
                    // Quality comes from the captured length: a 1,200,000-byte shot is saved at
                    // 0.35. MediaUtility resizes to fit 1500x1500 before saving.
                    path = MediaUtility.SaveFile(MediaUtility.ResizeImage(ms.ToArray(), 1500, 1500, false, true, GetCompresstionQuality(bytes.Length), ImageTypes.Jpeg).imageBytes, fileName + ".jpg");
                }

                file.Dispose();

                // The camera's original file is deleted once the compressed copy exists, so only
                // the saved JPEG remains.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                isInProcess = false;

                return path;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                isInProcess = false;
                return null;
            }
        }

        /// <summary>
        /// Same resize, compress and save pipeline as TakePhoto, but from the gallery; without a
        /// fileName the image is saved as "sw2.jpg". The picked original is left in place.
        /// </summary>
        public static async Task<string> PickPhoto(string fileName = null)
        {
            try
            {
                if (!await RequestPermissionPhotoAsync())
                {
                    return null;
                }
                if (!await RequestPermissionStorageAsync())
                {
                    return null;
                }
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    return null;
                }

                if (!isInProcess)
                {
                    isInProcess = true;
                }

                var file = await MediaPicker.PickPhotoAsync();
                if (file == null)
                {
                    isInProcess = false;
                    return null;
                }
                var path = "";
                using (MemoryStream ms = new MemoryStream())
                {
                    using (var stream = await file.OpenReadAsync())
                    {
                        stream.CopyTo(ms);
                    }
                    var bytes = ms.ToArray();
                    path = MediaUtility.SaveFile(MediaUtility.ResizeImage(ms.ToArray(), 1500, 1500, false, true, GetCompresstionQuality(bytes.Length), ImageTypes.Jpeg).imageBytes, (fileName ?? "sw2") + ".jpg");
                }

                isInProcess = false;
                return path;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                isInProcess = false;
                return null;
            }
        }

        /// <summary>
        /// Take video.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="Directory">Directory.</param>
        /// <returns></returns>
        public static async Task<string> TakeVideo(string fileName = null, string Directory = null)
        {
            if (!await RequestPermissionCameraAsync())// check permission is granted.
            {
                return null;
            }
            if (!CrossMedia.Current.IsTakeVideoSupported)
            {
                return null;
            }
            if (!isInProcess)
            {
                isInProcess = true;
            }

            // DesiredLength asks the camera for 30 seconds, but the length is checked again after
            // recording.
            var file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
            {
                Name = fileName,
                DesiredLength = TimeSpan.FromSeconds(30),
            });

            if (file == null)
            {
                isInProcess = false;
                return null;
            }
            try
            {
                string mp4filePath = null;
                // An over-long recording shows an error dialog, and mp4filePath stays null, so the
                // caller gets null.
                if (MediaUtility.GetVideoLenght(file.Path) > 30)
                {
                    string errMsg = string.Format(AppResources.Max_Video_Lenght_Error_Msg, 30);
                    MessageBox.Show("", errMsg,
                        MessageBox.ButtonType.OK,
                        ((instance, result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        }),
                        align: MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    // Without a fileName the MP4 is named "newMp4File.mp4".
                    mp4filePath = await MediaUtility.VideoToMp4(file.Path, fileName ?? "newMp4File.mp4");

                    if (!String.IsNullOrEmpty(mp4filePath) && Device.RuntimePlatform == Device.iOS && !mp4filePath.Contains("file:///private"))
                    {
                        mp4filePath = "file:///private" + mp4filePath;
                    }
                }
                var path = file.Path;
                file.Dispose();
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                isInProcess = false;
                return mp4filePath;
            }
            catch (Exception ex)
            {
                // On failure the loading indicator is closed and the error logged before returning
                // null.
                MainPage.Shared.CloseLoadingIndcator();
                Log.WriteError("take video ", ex);
                return null;
            }
        }

        /// <summary>
        /// Picks the video.
        /// </summary>
        /// <returns>The video.</returns>
        public static async Task<string> PickVideo(string fileName)
        {
            if (!await RequestPermissionPhotoAsync())
            {
                return null;
            }
            if (!await RequestPermissionStorageAsync())
            {
                return null;
            }
            if (!CrossMedia.Current.IsPickVideoSupported)
            {
                return null;
            }
            if (!isInProcess)
            {
                isInProcess = true;
            }
            // Picking uses CrossMedia here, unlike the photo methods, which use MediaPicker.
            var file = await CrossMedia.Current.PickVideoAsync();
            if (file == null)
            {
                isInProcess = false;
                return null;
            }
            try
            {
                string mp4filePath = null;
                if (MediaUtility.GetVideoLenght(file.Path) > 30)
                {
                    string errMsg = string.Format(AppResources.Max_Video_Lenght_Error_Msg, 30);
                    MessageBox.Show("", errMsg,
                        MessageBox.ButtonType.OK,
                        ((instance, result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        }),
                        align: MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {

                    mp4filePath = await MediaUtility.VideoToMp4(file.Path, fileName ?? "newMp4File.mp4");
                    if (!String.IsNullOrEmpty(mp4filePath) && Device.RuntimePlatform == Device.iOS && !mp4filePath.Contains("file:///private"))
                    {
                        mp4filePath = "file:///private" + mp4filePath;
                    }
                }
                file.Dispose();
                isInProcess = false;
                return mp4filePath;
            }
            catch (Exception ex)
            {
                isInProcess = false;
                Log.WriteError("pick video ", ex);
                return null;
            }
        }

        /// <summary>
        /// True only when every character lies in printable ASCII, 0x20 (space) through 0x7E
        /// (tilde): "abc 1" is true, "abcé" is false. Null or empty gives false.
        /// </summary>
        public static bool IsRomaji(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            int min = 0x0020, max = 0x007E;
            var japaneseChars = text.ToCharArray().Where(e => e >= min && e <= max);
            return japaneseChars != null && japaneseChars.Count() == text.Length;
        }

        public static bool IsJapanese(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // Ranges cover CJK symbols and punctuation, hiragana, katakana, halfwidth and
            // fullwidth forms, CJK ideographs 4E00–9FAF, two star signs, six arrows and the
            // reference mark.
            string pattern = @"" + "[\u3000-\u303f]|[\u3000-\u303f]|[\u3040-\u309f]|[\u30a0-\u30ff]|[\uff00-\uffef]|[\u4e00-\u9faf]|[\u2605-\u2606]|[\u2190-\u2195]|※";
            RegexOptions options = RegexOptions.Multiline;

            var wordStr = "";
            // Each match is one character, so the concatenation equals the input only if every
            // character matched: "カタカナ" is true, while "カナA" is false because "A" is in no range.
            foreach (Match m in Regex.Matches(text, pattern, options))
            {
                wordStr += m.Value;
            }
            return wordStr.Equals(text);
        }
        /// <summary>
        /// Returns the alert icon, the machine icon, or both combined into one marker; with neither
        /// found it returns null. If only one exists, its stored stream is returned unchanged.
        /// </summary>
        public static Stream GetMachineIconWithAlertByLevel(int machineType, int alertLevelM)
        {
            SKBitmap markerMachineType = null;
            SKBitmap bitmap = null;
            SKImage image = null;
            try
            {
                var machineTypeIcon = GetMachineIconByIconType(machineType.ToString());
                var alertIcon = GetAlertIconByLevel(alertLevelM.ToString());
                if (machineTypeIcon == null && alertIcon == null)
                {
                    return null;
                }
                if (machineTypeIcon == null)
                {
                    return alertIcon.ImageStream;
                }
                if (alertIcon == null)
                {
                    return machineTypeIcon.ImageStream;
                }
                markerMachineType = SKBitmap.Decode(machineTypeIcon.Bytes);
                bitmap = SKBitmap.Decode(alertIcon.Bytes);
                // The canvas takes the larger width and larger height of the two icons.
                int width = Math.Max(bitmap.Width, markerMachineType.Width);
                int height = Math.Max(bitmap.Height, markerMachineType.Height);
                using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
                {
                    var originalCanvas = surface.Canvas;

                    originalCanvas.Clear(SKColors.Transparent);

                    // The alert icon is centered and the machine icon is drawn at the top left:
                    // machine 40x60 and alert 20x20 give a 40x60 canvas with the alert at (10,20).
                    int xquarter = (width - bitmap.Width) / 2;
                    int yquarter = (height - bitmap.Height) / 2;
                    originalCanvas.DrawBitmap(markerMachineType, SKRect.Create(0, 0, markerMachineType.Width, markerMachineType.Height));
                    originalCanvas.DrawBitmap(bitmap, SKRect.Create(xquarter, yquarter, bitmap.Width, bitmap.Height));
                    image = surface.Snapshot();
                }
                // SKImage.Encode with no arguments produces PNG, so transparency is kept.
                return image.Encode().AsStream();
            }
            finally
            {
                // The decoded bitmaps are released whether composing succeeds or throws.
                markerMachineType?.Dispose();
                bitmap?.Dispose();
            }
        }

        /// <summary>
        /// Opens the ZXing camera scanner with a localized cancel button and returns the scanned
        /// text, or null when the scanner returns no result.
        /// </summary>
        public static async Task<string> ScanQRCode()
        {
            var scanQRCode = new ZXing.Mobile.MobileBarcodeScanner();
            scanQRCode.CancelButtonText = AppResources.Common_Cancel;

            var result = await scanQRCode.Scan();

            if (result != null)
            {
                Console.WriteLine("Scanned Barcode: " + result.Text);

                return result.Text;
            }
            else
                return null;

        }
    }
}
