/*
 * Round-trips model objects and server replies through JsonMapper, checking both the JSON it
 * writes and what it reads back. One test writes a started match with its player entries and reads
 * it again; one feeds a deck in its binary-wrapped form; two read replies into ServiceReturnStatus
 * with a typed payload or a raw JsonData payload.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.DTO.v1.Converters.BinarySerialization;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;
using Xunit;
using JsonData = LitJson.JsonData;

namespace Game.Tests
{
	public class DtoJsonTests
	{
		[Fact]
		public void AMatchWithItsEntriesGoesToJsonAndBack()
		{
			// A two-player match with opening hands dealt and kept, so the match carries committed
			// actions to compare after the round trip.
			Match match = MatchPlayer.NewMatch(2);
			MatchPlayer.StartGame(match);
			AuthoritativeMatch authMatch = new AuthoritativeMatch {
				ServiceIdentifier = "m1",
				Match = match,
				MatchStatus = MatchStatus.InProgress,
				LastActionDate = new DateTime(2026, 12, 13, 10, 30, 5, 123, DateTimeKind.Utc),
				PlayerMatchEntries = new List<PlayerMatchEntry> {
					new PlayerMatchEntry { PlayerColor = PlayerColor.Red, PlayerAIType = AIType.Offensive, AIDifficulty = AIDifficultyMode.High, Deck = MatchPlayer.MixedDeck(), User = new User { ServiceIdentifier = "u1", Username = "Ann" } },
					new PlayerMatchEntry { PlayerColor = PlayerColor.Blue, User = new User { ServiceIdentifier = "u2" } }
				}
			};

			string json = JsonMapper.ToJson(authMatch);
			AuthoritativeMatch back = JsonMapper.ToObject<AuthoritativeMatch>(json);

			// The JSON names differ from the property names: ServiceIdentifier is written as
			// matchId, the type is tagged under ##type, and the status enum goes out as its
			// integer value.
			Assert.Contains("\"matchId\":\"m1\"", json);
			Assert.Contains("\"##type\":\"AuthoritativeMatch\"", json);
			Assert.Contains("\"status\":" + (int)MatchStatus.InProgress, json);
			Assert.Equal("m1", back.ServiceIdentifier);
			Assert.Equal(MatchStatus.InProgress, back.MatchStatus);
			Assert.Equal(authMatch.LastActionDate, back.LastActionDate);
			Assert.Equal(AIType.Offensive, back.PlayerMatchEntries[0].PlayerAIType);
			Assert.Equal(AIDifficultyMode.High, back.PlayerMatchEntries[0].AIDifficulty);
			Assert.Equal("Ann", back.PlayerMatchEntries[0].User.Username);
			// MixedDeck's copy counts add up to 24, so the whole deck came back:
			// 3+3+1+1+1+2+2+1+1+2+2+1+2+1+1 = 24.
			Assert.Equal(24, back.PlayerMatchEntries[0].Deck.NumberOfCardsRemaining());
			// The blue entry was built without a deck and reads back as null.
			Assert.Null(back.PlayerMatchEntries[1].Deck);
			Assert.Equal(ArchiveTests.Fingerprint(match), ArchiveTests.Fingerprint(back.Match));
		}

		[Fact]
		public void ADeckSentInTheBinaryFormatIsReadAndAnyOtherTypeInItRefused()
		{
			// Builds PlayerMatchEntry JSON whose deck field wraps the given value,
			// binary-serialized and base64-encoded.
			Func<object, string> entry = value => "{\"##type\":\"PlayerMatchEntry\",\"deck\":{\"v\":1,\"f\":1,\"d\":\""
				+ Convert.ToBase64String(SearchFirstBinarySerializationHelper.SerializeInMemory(value)) + "\"}}";

			PlayerMatchEntry back = JsonMapper.ToObject<PlayerMatchEntry>(entry(ModelArchive.ArchiveModelObject(MatchPlayer.MixedDeck())));

			Assert.Equal(24, back.Deck.NumberOfCardsRemaining());
			// Any other type in the binary payload, here a System.Version, is refused with
			// SerializationException instead of being read as a deck.
			Assert.Throws<SerializationException>(() => JsonMapper.ToObject<PlayerMatchEntry>(entry(new Version(1, 3))));
		}

		[Fact]
		public void AServerReplyIsReadIntoItsTypedPayloadSkippingUnknownKeys()
		{
			// The payload holds an unknown key with nested objects and arrays, which the reader
			// must skip without losing the keys after it.
			string reply = "{\"code\":0,\"subcode\":0,\"_ex\":null,\"payload\":{\"##type\":\"User\",\"username\":\"ann\",\"userId\":\"u1\",\"status\":2,\"unknown\":{\"a\":[1,{\"b\":2}]},"
				+ "\"authorization\":{\"userpermissions\":[{\"privilege\":1,\"isenabled\":true,\"privilegename\":\"Basic\"}]}}}";

			ServiceReturnStatus<User> status = JsonMapper.ToObject<ServiceReturnStatus<User>>(reply);

			Assert.Equal(ServiceReturnCodeMajor.OK, status.Code);
			Assert.Equal("ann", status.Payload.Username);
			Assert.Equal("u1", status.Payload.ServiceIdentifier);
			Assert.Equal((UserStatus)2, status.Payload.Status);
			Assert.Equal(PrivilegeType.Basic, status.Payload.UserPermissions.Privileges[0].Privilege);
			Assert.True(status.Payload.UserPermissions.Privileges[0].IsEnabled);
		}

		[Fact]
		public void AnUntypedPayloadStaysJsonAndAnErrorReplyKeepsItsCodes()
		{
			ServiceReturnStatus<JsonData> ok = JsonMapper.ToObject<ServiceReturnStatus<JsonData>>("{\"code\":0,\"subcode\":0,\"payload\":{\"url\":\"http://127.0.0.1:1/\"}}");
			ServiceReturnStatus<JsonData> refused = JsonMapper.ToObject<ServiceReturnStatus<JsonData>>("{\"code\":1,\"subcode\":78,\"payload\":null}");

			Assert.Equal("http://127.0.0.1:1/", (string)ok.Payload["url"]);
			Assert.Equal(ServiceReturnCodeMajor.ClientError, refused.Code);
			// 0x4E is 78, the subcode in the reply, so an unnamed subcode passes through as its
			// raw number.
			Assert.Equal((ServiceReturnCodeMinor)0x4E, refused.SubCode);
			Assert.Null(refused.Payload);
		}
	}
}
