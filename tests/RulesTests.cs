/*
 * Checks that Unity prints one sign-clean set of Euler angles per cube orientation, and that
 * assigning those angles back restores the orientation.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests {
	static Quaternion Power(Quaternion q, int k) {
		Quaternion p = Quaternion.identity;
		for (int i = 0; i < k; i++) p = p * q;
		return p;
	}

	// verify() compares these prints, and openGameFromPrefs sets a rotation back from one.
	[Fact]
	public void Each_orientation_of_quarter_turns_prints_one_set_of_euler_angles_that_sets_it_back() {
		Dictionary<string, string> prints = new Dictionary<string, string>();
		for (int i = 0; i < 64; i++) {
			// i runs through all 4 x 4 x 4 combinations of quarter turns about x, y and -z; i = 21
			// gives one of each.
			Quaternion q = Power(Quaternion.AngleAxis(90, Vector3.right), i % 4) * Power(Quaternion.AngleAxis(90, Vector3.up), i / 4 % 4) * Power(Quaternion.AngleAxis(-90, Vector3.forward), i / 16);
			// The images of forward and up fix the rotation, so together they key it.
			string orientation = (q * Vector3.forward).ToString() + (q * Vector3.up);
			string printed = q.eulerAngles.ToString();
			Assert.Equal(prints.GetValueOrDefault(orientation, printed), printed);
			prints[orientation] = printed;
			Assert.DoesNotContain("-0.0", printed + orientation);
			Assert.DoesNotContain("360.0", printed);
			Quaternion back = Quaternion.identity;
			back.eulerAngles = q.eulerAngles;
			Assert.Equal(orientation, (back * Vector3.forward).ToString() + (back * Vector3.up));
		}
		// The 64 products reduce to the 24 orientations of a cube.
		Assert.Equal(24, prints.Count);
	}
}
