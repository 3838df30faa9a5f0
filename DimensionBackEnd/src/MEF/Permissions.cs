/*
 * Declares the dimension module's single permission and places it under permission groups named
 * "Dimension".
 */
using ElriDex.UserModule.Models.Permission;

namespace DimensionBackEnd.MEF
{
    public class Permissions : PermissionModel
    {
		/// <summary>
		/// Fixed identifier passed as the permission's first argument, so other code can refer to
		/// it through this constant.
		/// </summary>
		public const string MANAGE_DIMENSION = "4ce84f41-a762-4a03-ad2a-263a657247c5";
		public Permissions()
		{   
			AddPermissionGroup(new PermissionGroup("Dimension", ""))
			.AddPermissionGroup(
				new PermissionGroup("Dimension", ""))
			.AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MANAGE_DIMENSION, "MANAGE_DIMENSION", "Shows dimensions", "Shows the dimensions management pages", null));
        }
    }
}
