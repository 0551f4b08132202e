/*
 * Runs a memory game of twenty face-down card buttons that hide ten pairs of picture numbers.
 * newGame resets the buttons, the move counter and the timer, then deals the pairs into
 * _card_backs, which is indexed by each button's CommandParameter. onCard drives play through
 * _card1, the first card shown this turn, and _card2, a mismatched second card that stays face up
 * until the next tap. When the tenth pair is found, game_over shows the elapsed seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using ScreenFlip;

namespace findthepairs
{
    public partial class MainPage : PhoneApplicationPage
    {
        private Random _rand;
        /// <summary>
        /// Picture number behind each of the 20 cards, indexed by the card's CommandParameter; -1
        /// marks a slot not yet dealt.
        /// </summary>
        private int [] _card_backs;
        private int _num_moves;
        private DateTime _start_time;
        private Button _card1;
        /// <summary>
        /// Set only between a mismatch and the next tap, while both wrong cards are still face up.
        /// </summary>
        private Button _card2;
        private int _matches_left;
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            _rand = new Random();
            newGame();
        }
        private void newGame()
        {
           // Only children of the same type as card0 are treated as cards, so other elements in
           // the grid are left alone.
           foreach (FrameworkElement fe in cardgrid.Children)
            {
                if (fe.GetType() == card0.GetType())
                {
                    Button c = (Button)fe;
                    c.IsEnabled = true;
                    c.Content = get_image(-1);
                }
            }

            _num_moves = 0;
            nummoves.Text = "" + _num_moves;
            _start_time = DateTime.Now;
            timetaken.Text = "";
            // Every slot starts at -1 so the dealing loop below can tell empty slots from filled
            // ones.
            _card_backs = new int[20];
            
            for (int i=0;i<20;i++)
            {
                _card_backs[i] = -1;
            }

            // Picks ten consecutive picture numbers; base_value is in 0..39, so 37, for example,
            // uses pictures 37 to 46.
            int base_value = _rand.Next() % 40;
            // Two passes of ten values put each picture number into exactly two slots.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int r;
                    // Retries random slots until it finds an empty one; this always ends, because
                    // exactly 20 values fill 20 slots.
                    do
                    {
                        r = _rand.Next() % 20;
                    } while (_card_backs[r] != -1);
                    _card_backs[r] = base_value + j;
                }
            }


            _card1 = null;
            _card2 = null;
            _matches_left = 10;
       }
        private void game_over()
        {
            var ts = DateTime.Now - _start_time;
            timetaken.Text = "in "+ (int)ts.TotalSeconds + " seconds";
            
        }
        private Image get_image(int num)
        {
            Image r = new Image();
            Uri source;
            // -1 selects the card back; any other number loads the numbered picture.
            if (num == -1)
            {
                source = new Uri("Images/card_back.png", UriKind.Relative);
            }
            else
            {
                source = new Uri("Images/" + num + ".png", UriKind.Relative);
            }

            r.Source = new BitmapImage(source);
            return r;
        }

        private void onCard(object sender, RoutedEventArgs e)
        {
            Button card = (Button)sender;
            int card_num = Convert.ToInt16(card.CommandParameter);
            // A mismatched pair is still showing, so both cards are turned down and re-enabled.
            // Tapping one of those two cards only hides the pair and counts no move.
            if (_card2 != null)
            {
                _card1.Content = get_image(-1);
                _card2.Content = get_image(-1);
                _card1.IsEnabled = true;
                _card2.IsEnabled = true;
                bool r = ((_card1 == card) || (_card2 == card));
                _card1 = null;
                _card2 = null;
                if (r) return;
            }
            // Each revealed card counts as one move, so a full turn adds two.
            _num_moves += 1;
            nummoves.Text = "" + _num_moves;
            card.Content = get_image(_card_backs[card_num]);
            if (_card1 == null)
            {
                _card1 = card;
                // Disabling the first card stops it from being picked again as its own match.
                _card1.IsEnabled = false;
                return;
            }
            int last_num = Convert.ToInt16(_card1.CommandParameter);
            if (_card_backs[card_num] == _card_backs[last_num])
            {
                // The first card is already disabled, so both matched cards stay face up and
                // inactive.
                card.IsEnabled = false;
                _matches_left -= 1;
                if (_matches_left == 0)
                {
                    game_over();
                }

                _card1 = null;
                _card2 = null;
                return;
            }
            _card2 = card;
            _card1.IsEnabled = true;
        }

        private void onNewGame(object sender, RoutedEventArgs e)
        {
            this.newGame();
        }


    }
}
