/*
 * Checks start-up routing: with an empty auth type the begin level leads to the opening, while a
 * saved "facebook" auth type sends a reload through parse_init to the feed with a signed-in Parse
 * user.
 */
using Parse;
using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
	[Fact]
	public void a_new_user_goes_to_the_opening_and_a_returning_user_signs_in_to_the_feed()
	{
		load("touristic_begin");
		wait_level("touristic_opening");
		Assert.Equal(string.Empty, Core.get_instance().storable.auth_type);

		Core.get_instance().storable.auth_type = "facebook";
		Core.get_instance().storable.save();
		Application.LoadLevel("touristic_begin");
		// After one frame the begin level must already have handed off to parse_init.
		UnityHost.run_frame();
		Assert.Equal("parse_init", Application.loadedLevelName);
		wait_level("touristic_feed");
		Assert.NotNull(ParseUser.CurrentUser);
	}
}
