/*
 * Drives the online client through its in-game GUI while the test plays the server. Each test
 * starts a game against rival, then alternates server messages (Play.Server with Update names)
 * with clicks, key presses and sliders. It checks three things: the lines drawn (Engine.Drawn),
 * money and gold, and the Req requests the client sent. StartGame must come first in every test,
 * since the later server messages name the ids and state it sets up. The shared "Game" collection
 * keeps these tests from running in parallel with the other game tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The online game, player1 (id 1) against rival (id 2), the server played by the test.
	[Collection("Game")]
	public class OnlineGameTests
	{
		/// <summary>
		/// Each string is newline-separated with the id first and the name second; the ids 1 and 2
		/// are the ones the server messages below use for me and rival.
		/// </summary>
		const string Me = "1\nplayer1\n1000\n1\n0\n1", Rival = "2\nrival\n900\n1\n0\n1";

		// Logs in, joins a lobby with rival, and the server starts the game.
		static void StartGame()
		{
			Play.LogIn(Me, 500);
			Play.StartOnlineGame(Me, Rival, 1);
			// Three seconds let the start settle, and clearing Received afterwards drops whatever
			// the start itself sent, so each test's request checks see only its own actions.
			Engine.Run(3);
			uLink.Server.Received.Clear();
		}

		[Fact]
		public void TheGameStartsAndFundsFollowTheServer()
		{
			StartGame();
			// Drawn lines read as the control kind, a colon, a space and the text; the funds value
			// begins with its own space, hence two.
			foreach (var line in new[] { "Button: Resign", "Button: Information", "Box: Funds", "Box:  $30,000", "Box: Production", "Box: 0/8" })
				Assert.Contains(line, Engine.Drawn);
			Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
			// The array holds kind and amount pairs, 0 for money and 1 for gold, as the money and
			// Play.Gold checks below bear out.
			Play.Server("UpdateTick", new[] { 0, 35000, 1, 10 });
			Engine.Run(3);
			Assert.Contains("Box:  $35,000", Engine.Drawn);
			Play.Server("UpdateMoney", 50000);
			Engine.Run(3);
			Assert.Contains("Box:  $50,000", Engine.Drawn);
			Play.Server("UpdateCommodities", new[] { 0, 20000 });
			Engine.Run(3);
			Assert.Contains("Box:  $20,000", Engine.Drawn);
			// the reward shown is what grew: 3 gold, not the 1000 money lost
			Play.Server("UpdateBuildingRewards", new[] { 0, 19000, 1, 13 });
			Assert.Contains("Box:  3", Engine.Drawn);
			Assert.DoesNotContain(Engine.Drawn, l => l.Contains("1000"));
			Assert.Equal(13, Play.Gold);
			// After 4.5 s more the reward box has gone, so it shows only for a while.
			Engine.Run(4.5f);
			Assert.DoesNotContain("Box:  3", Engine.Drawn);
		}

		[Fact]
		public void TheMarketSellsAndMakesOffers()
		{
			StartGame();
			Play.Server("UpdateTick", new[] { 0, 30000, 1, 10 });
			Engine.Press(KeyCode.R);
			Play.Click("Sell");
			Play.Click(" 10");
			Engine.Slide(0, 4);
			Play.Type(0, "cheap gold");
			// Index 1 picks the second control labelled Sell; the request carries kind 1 (gold),
			// the slider's 4 and the typed note.
			Engine.Click("Sell", 1);
			Play.Frames();
			Assert.Equal(new[] { "ReqAddSale(1, 4, \"cheap gold\")" }, Play.Sent("ReqAddSale"));
			Play.Server("UpdateAddSale", 7, 1, 1, 4, "cheap gold");
			// The server's confirmation of my own sale (seller 1, 4 gold) takes the gold: 10 - 4 =
			// 6.
			Assert.Equal(6, Play.Gold);
			Play.Server("UpdateAddSale", 8, 2, 1, 6, "rival gold");
			Play.Click("rival added a sale for 6 Gold");
			Play.Click("Make Offer");
			Play.Click("Offer");
			// An offer with both sliders at zero sends nothing; with 1000 money and 2 gold set it
			// goes to sale 8 as kind and amount pairs.
			Assert.Empty(Play.Sent("ReqAddOffer"));
			Engine.Slide(0, 1000);
			Engine.Slide(1, 2);
			Play.Click("Offer");
			Assert.Equal(new[] { "ReqAddOffer(8, [0, 1000, 1, 2])" }, Play.Sent("ReqAddOffer"));
		}

		[Fact]
		public void TheMarketsAnswersMoveTheGoods()
		{
			StartGame();
			Play.Server("UpdateAddSale", 8, 2, 1, 6, "rival gold");
			Play.Server("UpdateAddOffer", 8, 3, 1, new[] { 0, 1000 });
			// My offer's 1000 is held as soon as the server adds it: 30000 - 1000.
			Assert.Equal(29000, Play.Money);
			Engine.Press(KeyCode.R);
			Play.Click("Outgoing Offers");
			Play.Click("Remove");
			Assert.Equal(new[] { "ReqRetractOffer(8, 3)" }, Play.Sent("ReqRetractOffer"));
			Play.Server("UpdateRetractOffer", 8, 3);
			// A retracted offer gives the held money back, and a declined one does the same, so
			// 30000 stays after the 2000 offer below.
			Assert.Equal(30000, Play.Money);
			Play.Server("UpdateAddOffer", 8, 4, 1, new[] { 0, 2000 });
			Play.Server("UpdateDeclineOffer", 8, 4);
			Assert.Equal(30000, Play.Money);
			Play.Server("UpdateAddOffer", 8, 5, 1, new[] { 0, 3000 });
			Play.Server("UpdateAcceptOffer", 8, 5);
			// An accepted offer keeps the 3000 paid (30000 - 3000) and brings the sale's 6 gold.
			Assert.Equal(new[] { 27000, 6 }, new[] { Play.Money, Play.Gold });
			Play.Server("UpdateAddSale", 9, 2, 1, 5, "");
			Play.Server("UpdateAddOffer", 9, 6, 1, new[] { 0, 4000 });
			Play.Server("UpdateAbortSale", 9);
			// Aborting sale 9 returns its 4000 offer, leaving 27000.
			Assert.Equal(27000, Play.Money);
			Assert.Contains("Button: Your offer was declined for rival's sale of 6 Gold", Engine.Drawn);

			// offers for my sale: Decline, then Accept, which pays me
			Play.Server("UpdateTick", new[] { 1, 10 });
			// The tick before this set gold to 10; putting 4 on sale leaves 6.
			Play.Server("UpdateAddSale", 10, 1, 1, 4, "");
			Play.Server("UpdateAddOffer", 10, 7, 2, new[] { 0, 500 });
			Play.Server("UpdateAddOffer", 10, 8, 2, new[] { 0, 5000 });
			Play.Click("Offer recieved from rival for your sale of 4 Gold");
			Play.Click("Decline");
			Assert.Equal(new[] { "ReqDeclineOffer(10, 7)" }, Play.Sent("ReqDeclineOffer"));
			Play.Server("UpdateDeclineOffer", 10, 7);
			Play.Click("Accept");
			Assert.Equal(new[] { "ReqAcceptOffer(10, 8)" }, Play.Sent("ReqAcceptOffer"));
			Play.Server("UpdateAcceptOffer", 10, 8);
			// Accepting the 5000 offer pays me 27000 + 5000, and gold stays at 6 because the 4
			// left when the sale was added.
			Assert.Equal(new[] { 32000, 6 }, new[] { Play.Money, Play.Gold });
		}

		[Fact]
		public void PrivateMessagesOpenTheInformationWindow()
		{
			StartGame();
			Play.Server("UpdateAddPrivateChatMessage", 2, "hello there my friend");
			Play.Click("Message recieved from rival hello there ...");
			// The event's label shows the message cut short; the whole text appears only in the
			// window's text field.
			Assert.Contains("TextField 0: rival: hello there my friend", Engine.Drawn);
			Play.Click("Write to rival");
			Play.Type(2, "hi rival");
			// A Return key event in the field submits it; the sent line is then appended to the
			// same conversation.
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			Assert.Equal(new[] { "ReqSubmitPrivateChatMessage(2, \"hi rival\")" }, Play.Sent("ReqSubmitPrivateChatMessage"));
			Assert.Contains("TextField 0: rival: hello there my friend\nplayer1: hi rival", Engine.Drawn);
			// Enter opens the chat with everyone again
			Engine.Press(KeyCode.Return);
			Play.Type(2, "hello all");
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			Assert.Equal(new[] { "ReqSubmitWorldChatMessage(\"hello all\")" }, Play.Sent("ReqSubmitWorldChatMessage"));
			Play.Click("Close");
			Assert.DoesNotContain("Window: game", Engine.Drawn);
			Play.Click("Information");
			Assert.Contains("Window: game", Engine.Drawn);
		}

		[Fact]
		public void AlliancesAreRequestedAnsweredAndBroken()
		{
			StartGame();
			Play.Click("Information");
			Play.Click("rival");
			Play.Click("Diplomacy");
			Assert.Contains("Box: Stance : War", Engine.Drawn);
			Play.Click("Request alliance");
			Assert.Contains("Box: Alliance requested, waiting for an answer", Engine.Drawn);
			Play.Server("UpdateAllianceRequestDeclined", 2);
			// After a decline the request can be sent again, so both requests reach the server.
			Play.Click("Request alliance");
			Assert.Equal(new[] { "ReqRequestAlliance(2)", "ReqRequestAlliance(2)" }, Play.Sent("ReqRequestAlliance"));
			Play.Server("UpdateAllianceDeclared", 1, 2, 4);
			Assert.True(World.Players[2].IsAlly);
			Play.Click("Declare war");
			Assert.Equal(new[] { "ReqDeclareWar(2)" }, Play.Sent("ReqDeclareWar"));
			Play.Server("UpdateWarDeclared", 1, 2);
			Assert.True(World.Players[2].IsEnemy);
			Assert.Contains("Button: Request alliance", Engine.Drawn);
			// a request received is answered from its event
			Play.Server("UpdateAllianceRequested", 2, 9);
			// This label ends with a space, and it must match exactly.
			Play.Click("rival has requested an alliance ");
			Play.Click("Decline");
			Play.Click("Accept");
			// Both answers carry the request's id 9, in the order clicked.
			Assert.Equal(new[] { "ReqDeclineAllianceRequest(9)", "ReqAcceptAllianceRequest(9)" },
				uLink.Server.Received.Where(m => m.Name.EndsWith("AllianceRequest")).Select(m => m.ToString()));
			Play.Server("UpdateAllianceDeclared", 2, 1, 9);
			Assert.True(World.Players[2].IsAlly);
			Assert.Empty(World.AllyRequests);
		}

		[Fact]
		public void TributeIsSentAndReceived()
		{
			StartGame();
			Play.Click("Information");
			Play.Click("rival");
			Play.Click("Diplomacy");
			Play.Click("Send tribute");
			// A tribute of zero sends nothing until a slider is moved.
			Assert.Empty(Play.Sent("ReqSendTribute"));
			Engine.Slide(0, 500);
			Play.Frames();
			Play.Click("Send tribute");
			Assert.Equal(new[] { "ReqSendTribute(2, [0, 500])" }, Play.Sent("ReqSendTribute"));
			Play.Server("UpdateConfirmTributeSent", 2, new[] { 0, 500 });
			Play.Server("UpdateRecieveTribute", 2, new[] { 1, 3 });
			// The confirmed tribute takes 500 (30000 - 500) and the one received adds 3 gold.
			Assert.Equal(new[] { 29500, 3 }, new[] { Play.Money, Play.Gold });
		}

		[Fact]
		public void EnterChatsWithEveryoneAndTheBoxHides()
		{
			StartGame();
			Engine.Press(KeyCode.Return);
			Play.Frames();
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			// Return on an empty box sends nothing and hides the field.
			Assert.Empty(Play.Sent("ReqSubmitWorldChatMessage"));
			Assert.DoesNotContain("TextField 1: ", Engine.Drawn);
			Engine.Press(KeyCode.Return);
			Play.Type(1, "hello all");
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			Assert.Equal(new[] { "ReqSubmitWorldChatMessage(\"hello all\")" }, Play.Sent("ReqSubmitWorldChatMessage"));
			Play.Server("UpdateAddChatMessage", 2, "hi back");
			Assert.Contains(Engine.Drawn, l => l.StartsWith("TextField 0: ") && l.EndsWith("\nrival: hi back"));
			Engine.Run(9.5f);
			// The chat window is still drawn 9.5 s after the last message and gone a second later.
			Assert.Contains("Window: ", Engine.Drawn);
			Engine.Run(1);
			Assert.DoesNotContain("Window: ", Engine.Drawn);
		}

		[Fact]
		public void EventsOpenTheirWindowOrTheMarket()
		{
			StartGame();
			Play.Server("UpdateAddSale", 8, 2, 1, 6, "rival gold");
			Play.Server("UpdateRecieveTribute", 2, new[] { 1, 3 });
			Play.Click("Recieved tribute from : rival");
			// The event's window is drawn before anything else, so its first four lines are the
			// window, its Close button and the tribute's text.
			Assert.Equal(new[] { "Window: Everyone loves events", "Button: Close", "Box: Tribute recieved from rival", "Box:  3" }, Engine.Drawn.Take(4));
			Play.Click("rival added a sale for 6 Gold");
			Assert.Equal(new[] { "Window: Everyone loves trading", "Button: Close" }, Engine.Drawn.Take(2));
			Assert.Contains("Button: Make Offer", Engine.Drawn);
			Play.Click("Close");
			// a defeated player's sale is gone: its event says so
			Play.Server("UpdateClientDefeated", 2);
			Assert.Contains("Box: rival has been defeated!", Engine.Drawn);
			// After the defeat the sale's event opens no trading window.
			Play.Click("rival added a sale for 6 Gold");
			Assert.DoesNotContain("Window: Everyone loves trading", Engine.Drawn);
			Engine.Press(KeyCode.Return);
			Play.Frames();
			Assert.Contains(Engine.Drawn, l => l.EndsWith("Sale doesn't exist"));
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
		}

		[Fact]
		public void ResignAsksThenSendsReqResign()
		{
			StartGame();
			Play.Click("Resign");
			Assert.Contains("Box: Are you sure you want to Resign?", Engine.Drawn);
			// No keeps the Resign button and sends nothing; only Yes sends ReqResign.
			Play.Click("No");
			Assert.Contains("Button: Resign", Engine.Drawn);
			Assert.Empty(Play.Sent("ReqResign"));
			Play.Click("Resign");
			Play.Click("Yes");
			Assert.Equal(new[] { "ReqResign()" }, Play.Sent("ReqResign"));
		}
	}
}
