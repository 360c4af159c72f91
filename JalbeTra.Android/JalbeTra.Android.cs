using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using JalbeTra.Contracts.General;
using JalbeTra.Droid.Services.General;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(ImageCompression))]
[assembly: Dependency(typeof(OpenStoreService))]
[assembly: Dependency(typeof(ReadWrieExtStoragePermissionService))]

namespace JalbeTra.Droid
{
	public partial class Resource
	{
		public partial class Styleable
		{
			private Styleable()
			{
			}
		}

		public partial class Xml
		{
			public const int image_share_filepaths = 2131820544;
			public const int standalone_badge = 2131820545;
			public const int standalone_badge_gravity_bottom_end = 2131820546;
			public const int standalone_badge_gravity_bottom_start = 2131820547;
			public const int standalone_badge_gravity_top_start = 2131820548;
			public const int standalone_badge_offset = 2131820549;
			public const int xamarin_essentials_fileprovider_file_paths = 2131820550;

			/// <summary>
			/// Resource IDs can differ at runtime when library resources are merged; this refreshes
			/// the constant values once before first use of the class.
			/// </summary>
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml()
			{
			}
		}
	}
}
namespace JalbeTra.Droid.Services.General
{
	/// <summary>Class used to compress images.</summary>
	public partial class ImageCompression : IImageCompressionService
	{
		public byte[] Compress(byte[] data, int compressPercentage)
		{
			try
			{
				if (data != null)
				{
					// DecodeByteArray returns null for bytes it cannot decode, so the Compress
					// call below would then throw. The decoded bitmap is released once compressed.
					using Bitmap bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
					using (MemoryStream stream = new MemoryStream())
					{
						// Output is always JPEG whatever the input format; Android accepts quality
						// 0 to 100 and ignores it for lossless formats only.
						bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressPercentage, stream);
						return stream.ToArray();
					}
				}
				// Null input yields null rather than an empty array.
				return null;
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
	/// <summary>Service to open a store.</summary>
	public partial class OpenStoreService : IOpenStoreService
	{
		public async Task OpenStore()
		{
			await Launcher.OpenAsync("https://play.google.com");
		}
	}
	public partial class ReadWrieExtStoragePermissionService : Permissions.BasePlatformPermission, IReadWriteExtStoragePermissionService
	{
		public override (string androidPermission, bool isRuntime)[] RequiredPermissions
		{
			get
			{
				// Every entry is a runtime permission, so each is requested from the user. Android 13
				// replaced the storage permissions with the media-images one, so only the set that
				// the device's Android version knows is asked for.
				List<(string androidPermission, bool isRuntime)> permissions = new List<(string androidPermission, bool isRuntime)>();
				if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
				{
					permissions.Add(("android.permission.READ_EXTERNAL_STORAGE", true));
					permissions.Add(("android.permission.WRITE_EXTERNAL_STORAGE", true));
				}
				permissions.Add(("android.permission.CAMERA", true));
				if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
				{
					permissions.Add(("android.permission.READ_MEDIA_IMAGES", true));
				}
				return permissions.ToArray();
			}
		}
	}
}
