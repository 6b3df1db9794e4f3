using System;

namespace CymeTix
{
	/// <summary>
	/// Class that defines version information for a component release.
	/// </summary>
	/// <remarks>
	/// When deploying a new release, follow the process below: <br/>
	/// 1- Modify the versioning numbers below according to the <paramref name="Configuration"/>, <paramref name="BuildNumber"/>
	/// and <paramref name="BuildMaintenanceNumber"/> <br/>
	/// 2- Modify the versioning number of each component according to the process explained in the
	/// class <see cref="ComponentVersioning"/>.
	/// </remarks>
	internal sealed class Versioning
	{
		/// <summary>The company name.</summary>
		public const string Company					= "MELNOVO Software, LLC";
		/// <summary>The product name.</summary>
		public const string Product					= "";
		/// <summary>Copyright information.</summary>
		public const string Copyright				= "© 2002-2023 MELNOVO Group Limited and its subsidiaries. All rights reserved.";
		/// <summary>Trademark information.</summary>
		public const string Trademark				= "Refer to: https://sw.melnovo.example/legal/trademarks";
		/// <summary>The build configuration under which the release is produced.</summary>
		/// <remarks>
		/// For Development builds: this valued should be set to "for NMX builds"  <br/>
		/// For Beta builds: set to "Beta-N" (where N is adjusted for each beta cycle built)  <br/>
		/// For Release builds: set to "Release"
		/// </remarks>
		public const string Configuration			= "Release";
		/// <summary>The release build number.</summary>
		/// <remarks>
		/// Note: In accordance with SR processes, this value must be changed to match the "Full Release Number" for the release.
		/// </remarks>
		public const string BuildNumber				= "1400";
		/// <summary>The release build maintenance number.</summary>
		public const string BuildMaintenanceNumber	= "2357";
        /// <summary>The release build MSI number.</summary>
        public const string BldRevision             = "1";

		/// <summary>Constructor.</summary>
		private Versioning()
		{ }
	}

	/// <summary>
	/// Class that defines a component version.
	/// </summary>
	/// <remarks>
	/// This company's policy for versioning states that <b>no more than 4 consecutive versions of a component
	/// can be installed (even during development phase)</b>. <br/>
	/// For example, the documented version number scheme allows for customers to "skip", or not be required
	/// to install, certain releases of components--- 
	/// </remarks>
	public sealed class ComponentVersioning
	{
		/// <summary> Version.Release number of a component. Must have 4 digits </summary>
		public const string ComponentVersion		= "0091";
        /// <summary> Version.Release Maintenance number.  Must have 4 digits </summary>
        public const string ComponentMaintenanceVersion = "0000";
        /// <summary> Component Name.  This value will be parsed out and displayed as the "product" in the user interface </summary>
        public const string ComponentName = "ScriptLibrary";

		/// <summary>Constructor.</summary>
		private ComponentVersioning()
		{ }
	}
}
