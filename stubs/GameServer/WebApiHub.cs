// Stand-in for the game's web API server (not rebuilt): the tutorial's calls. The role keeps its tutorial step
// (Course, the profile's C); the skip marks the tutorial done and gives the role what the client sets at the skip.
using System.Collections.Specialized;

namespace LocalServers
{
	public sealed partial class WebApiServer
	{
		// PI = role ID, C = the step reached. "0" no such role or no step, else "1".
		string CourseProgress(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			int step;
			if (role == null || !int.TryParse(form["C"], out step)) return "0";
			role.Course = step.ToString();
			return "1";
		}

		// PI = role ID. "0" no such role, else "1": the tutorial is done (step 30), its tasks are history and the
		// role has the level, exp and money of the tutorial's end (TutorialsController.Jump sets the same).
		string JumpTutorials(NameValueCollection form)
		{
			var role = RoleOf(form["PI"]);
			if (role == null) return "0";
			role.Course = "30";
			role.Tasks = role.TaskSubsets = string.Empty;
			role.TaskHistory = "1,2,3,4,5,6";
			role.CurrentTasks = "6,0,0";
			role.Level = 4;
			role.Exp = 90;
			role.Gold = 4500;
			role.Diamonds = 0;
			role.Shells = 20;
			return "1";
		}
	}
}
