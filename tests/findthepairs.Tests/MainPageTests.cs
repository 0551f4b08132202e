/*
 * Plays the memory game on the app's first page through the stub phone host, with one fresh launch
 * for each test because xUnit builds the class again for every test. Cards are the buttons of the
 * grid named cardgrid, and a card's face is its Image's file path, with card_back.png meaning face
 * down. Most tests first learn where the pairs lie by tapping, which itself adds moves. They then
 * check faces, enabled state, the move count and the end of the game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone;
using Xunit;

namespace findthepairs.Tests
{
    // Drives the page that the app navigates to by tapping its buttons, as a player would.
    public class MainPageTests
    {
        private const string Back = "Images/card_back.png";
        private readonly App app;
        private readonly MainPage page;
        private readonly List<Button> cards;

        public MainPageTests()
        {
            app = PhoneHost.Launch<App>();
            // The frame's content is the page that Navigate created from the manifest's
            // NavigationPage.
            page = (MainPage)app.RootFrame.Content;
            // The cast fails if the grid holds any child that is not a Button. The list order is
            // the order of the buttons in the page's XAML, because Build adds children in element
            // order.
            cards = ((Grid)page.FindName("cardgrid")).Children.Cast<Button>().ToList();
        }

        private string Text(string name) => ((TextBlock)page.FindName(name)).Text;

        /// <summary>
        /// The string is the Uri as written, so faces compare as relative paths such as Back.
        /// </summary>
        private static string Face(Button card) => ((Image)card.Content).Source.UriSource.OriginalString;

        // Turns every card in order, remembering its face, then turns back what is left showing:
        // the pairs not found yet are face down and enabled after it.
        private List<IGrouping<string, Button>> LearnPairs()
        {
            // Each face is read right after its tap, while the card is up. A card already disabled
            // by an earlier match ignores the tap but still shows its face, so its read is right
            // too.
            var faces = cards.Select(card => { PhoneHost.Tap(card); return Face(card); }).ToList();
            // After the 20 taps, either two unmatched cards are up and enabled, and a tap on one
            // turns both back, or one card is up alone and disabled, which gives null here.
            var shown = cards.Find(card => card.IsEnabled && Face(card) != Back);
            if (shown != null)
                PhoneHost.Tap(shown);
            var pairs = cards.GroupBy(card => faces[cards.IndexOf(card)]).ToList();
            // A pair with one enabled card is the one whose other card is up alone, so tapping the
            // enabled card completes it. For example, if the last tap left card 19 up and its
            // partner is card 3, card 3 is tapped.
            foreach (var pair in pairs.Where(pair => pair.Count(card => card.IsEnabled) == 1))
                PhoneHost.Tap(pair.First(card => card.IsEnabled));
            return pairs;
        }

        /// <summary>
        /// The taps in LearnPairs have already added moves, so tests read nummoves only after this
        /// call.
        /// </summary>
        private List<IGrouping<string, Button>> PairsLeft() => LearnPairs().Where(pair => pair.All(card => card.IsEnabled)).ToList();

        private void FindAllPairs()
        {
            // Tapping a pair's two cards one after the other finds it, because every card is face
            // down before each pair's first tap.
            foreach (var card in PairsLeft().SelectMany(pair => pair))
                PhoneHost.Tap(card);
        }

        [Fact]
        public void StartShowsMainPageWithTwentyFaceDownCards()
        {
            Assert.Same(app.RootFrame, app.RootVisual);
            Assert.Equal(20, cards.Count);
            Assert.All(cards, card => Assert.Equal(Back, Face(card)));
            Assert.Equal("0", Text("nummoves"));
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, Back)));
        }

        [Fact]
        public void NewGameTurnsAllCardsDownAndDealsTenPairs()
        {
            // The game is ended first, so the new game must also turn up, re-enable and clear what
            // a finished game left.
            FindAllPairs();

            PhoneHost.Tap((Button)page.FindName("newgamebutton"));

            Assert.All(cards, card => Assert.Equal(Back, Face(card)));
            Assert.All(cards, card => Assert.True(card.IsEnabled));
            Assert.Equal("0", Text("nummoves"));
            Assert.Equal("", Text("timetaken"));
            var pairs = LearnPairs();
            Assert.All(pairs, pair => Assert.Equal(2, pair.Count()));
            // Each face file is named by its number, so a face like 7.png gives 7. A deal of faces
            // 7 to 16 passes: ten consecutive numbers from a start between 0 and 39.
            var faces = pairs.Select(pair => int.Parse(Path.GetFileNameWithoutExtension(pair.Key))).OrderBy(n => n).ToList();
            Assert.InRange(faces[0], 0, 39);
            Assert.Equal(Enumerable.Range(faces[0], 10), faces);
            Assert.All(pairs, pair => Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, pair.Key))));
        }

        [Fact]
        public void TurningCardsCountsMovesAndKeepsPairsFaceUp()
        {
            var pairs = PairsLeft();
            Button first = pairs[0].First(), partner = pairs[0].Last(), other = pairs[1].First();
            int moves = int.Parse(Text("nummoves"));

            PhoneHost.Tap(first);
            Assert.Equal(pairs[0].Key, Face(first));
            Assert.False(first.IsEnabled);
            // The first card of a turn becomes disabled, so tapping it again cannot count as a
            // second card.
            Assert.Equal("" + (moves + 1), Text("nummoves"));

            PhoneHost.Tap(other);
            Assert.Equal(pairs[1].Key, Face(other));
            Assert.Equal(pairs[0].Key, Face(first));
            // The unmatched two stay up and both become enabled, so the next tap on either card,
            // or on any other card, turns them back.
            Assert.True(first.IsEnabled && other.IsEnabled);

            PhoneHost.Tap(partner);
            Assert.Equal(Back, Face(first));
            Assert.Equal(Back, Face(other));
            Assert.Equal(pairs[0].Key, Face(partner));
            // This third tap both hides the unmatched two and shows partner, and it counts as one
            // move.
            Assert.Equal("" + (moves + 3), Text("nummoves"));

            PhoneHost.Tap(first);
            Assert.Equal(new[] { pairs[0].Key, pairs[0].Key }, new[] { Face(first), Face(partner) });
            // A match leaves both cards up and disabled.
            Assert.False(first.IsEnabled || partner.IsEnabled);
            Assert.Equal("" + (moves + 4), Text("nummoves"));
        }

        [Fact]
        public void TapOnAShownCardThatDidNotMatchOnlyTurnsBothBack()
        {
            var pairs = PairsLeft();
            Button first = pairs[0].First(), other = pairs[1].First();
            PhoneHost.Tap(first);
            PhoneHost.Tap(other);
            string moves = Text("nummoves");

            PhoneHost.Tap(other);

            Assert.Equal(Back, Face(first));
            Assert.Equal(Back, Face(other));
            Assert.True(first.IsEnabled && other.IsEnabled);
            // Turning the unmatched two back with a tap on one of them adds no move.
            Assert.Equal(moves, Text("nummoves"));
        }

        [Fact]
        public void FindingTheTenthPairEndsTheGame()
        {
            FindAllPairs();

            Assert.All(cards, card => Assert.False(card.IsEnabled));
            // timetaken stays empty during play (see the new-game test) and reads like "in 12
            // seconds" once the tenth pair is found.
            Assert.Matches("^in [0-9]+ seconds$", Text("timetaken"));
        }
    }
}
