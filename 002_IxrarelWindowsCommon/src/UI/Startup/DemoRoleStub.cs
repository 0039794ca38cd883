/*
 * Plain data holder for a demo role, holding its id, name, license type id and whether a school
 * name is required, all set in the constructor and writable afterwards.
 */
namespace Ixrarel.Windows.Common.UI.Startup
{
	public class DemoRoleStub
	{
		public DemoRoleStub(int id, string name, int licenseTypeId, bool requiresSchoolName)
		{
			Id = id;
			Name = name;
			LicenseTypeId = licenseTypeId;

			RequiresSchoolName = requiresSchoolName;
		}

		public int Id { get; set; }

		public string Name { get; set; }

		public int LicenseTypeId { get; set; }

		public bool RequiresSchoolName { get; set; }
	}

}
