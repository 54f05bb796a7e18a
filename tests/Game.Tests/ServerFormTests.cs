/*
 * Builds WWWFormWithChecksum forms directly. Text and int fields join into urlParams in the order
 * they are added, and the RSchksum header is the lowercase hex MD5 of the UTF-8 bytes of urlParams
 * followed by RSPostServer.secret.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// What every post to the game's server carries: the fields in order and their checksum header.
public class ServerFormTests
{
	[Fact]
	public void The_checksum_covers_the_fields_in_the_order_they_were_added()
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", "42");
		form.AddField("level_id", 1003);
		form.AddField("skipped", 1);

		Assert.Equal("user_id=42&level_id=1003&skipped=1", form.urlParams);
		Assert.Equal("?user_id=42&level_id=1003&skipped=1", form.GetDebugURL());
		string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(form.urlParams + RSPostServer.secret))).ToLowerInvariant();
		Assert.Equal(expected, form.GetHeaders()["RSchksum"]);
		Assert.Equal("42", form.GetFieldStringValue("user_id"));
		Assert.Equal(1003, form.GetFieldIntValue("level_id"));
	}

	[Fact]
	public void Binary_data_stays_out_of_the_checksum()
	{
		WWWFormWithChecksum form = new WWWFormWithChecksum();
		form.AddField("user_id", "7");
		// The binary part is added under its own name, yet urlParams still holds only user_id=7,
		// so it never enters the checksum.
		form.AddBindaryData("screenshot", new byte[] { 1, 2, 3 }, "level.jpg", "image/jpg");

		Assert.Equal("user_id=7", form.urlParams);
	}
}
