using System;

namespace GameClient.Resources
{
	/// <summary>
	/// Contains utility method for resource management.
	/// </summary>
	public static class ResourceUtility
	{
		/// <summary>
		/// Returns file extension which must be appended at end of the resource name.
		/// </summary>
		public static string GetFileExtensionFromResourceFormat(ResourceFormat resourceFormat)
		{
			// All bundled formats share one extension. Descriptions and PNGs are loaded as raw
			// files.
			switch (resourceFormat)
			{
				case ResourceFormat.Model:
				case ResourceFormat.Animation:
				case ResourceFormat.AnimationClip:
				case ResourceFormat.Skeleton:
				case ResourceFormat.ParticlesEffect:
				case ResourceFormat.Gui:
				case ResourceFormat.Texture:
				case ResourceFormat.Sound:
				return ".assetbundle";

				case ResourceFormat.Description:
				return ".xml";

				case ResourceFormat.Png:
				return ".png";

				default:
				// An unlisted format throws instead of producing a path without an extension.
				throw new NotImplementedException("Could not find file extension for ResourceFormat: \"" + resourceFormat + "\"!");
			}
		}

		/// <summary>
		/// Converts resource type enum value to its string name.
		/// </summary>
		public static string ResourceTypeToString(ResourceType resourceType)
		{
			// Lower-cased so that the path segments follow the same lower-case rule as resource
			// names.
			return resourceType.ToString().ToLower();
		}

		/// <summary>
		/// Converts resource format enum value to its string name.
		/// </summary>
		public static string ResourceFormatToString(ResourceFormat resourceFormat)
		{
			return resourceFormat.ToString().ToLower();
		}

		/// <summary>
		/// Returns relative server url for resource given its name, type and format.
		/// </summary>
		public static string GetRelativePathForResource(string resourceName, ResourceType resourceType, ResourceFormat resourceFormat)
		{
			// An empty name is reported as a null argument too.
			if (string.IsNullOrEmpty(resourceName))
				throw new ArgumentNullException("resourceName");

			// Rejects a name with any upper-case character instead of converting it.
			if (!resourceName.ToLower().Equals(resourceName))
				throw new Exception("Resource name must be in a lower case! Name: \"" + resourceName + "\"");

			// Type General, format Sound and name "jump" give "general/sound/jump.assetbundle".
			return ResourceTypeToString(resourceType) + "/" + ResourceFormatToString(resourceFormat) + "/" + resourceName + GetFileExtensionFromResourceFormat(resourceFormat);
		}

		/// <summary>
		/// Returns absolute server url for resource given its name, type and format.
		/// 
		/// Resource server url must end with '/'.
		/// </summary>
		public static string GetAbsolutePathForResource(string resourceServerUrl, string resourceName, ResourceType resourceType, ResourceFormat resourceFormat)
		{
			// Plain concatenation: no '/' is inserted between the server URL and the relative
			// path.
			return resourceServerUrl + GetRelativePathForResource(resourceName, resourceType, resourceFormat);
		}
	}
}
