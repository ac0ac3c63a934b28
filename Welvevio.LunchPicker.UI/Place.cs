using System;

namespace Welvevio.LunchPicker.UI{
    /// <summary>
    /// A class that represents a place.
    /// </summary>
    [Serializable]
    public class Place : IComparable{
        private string _name;
        private PaymentType _paymentType;
        private int _score;

        /// <summary>
        /// Returns the name of the place.
        /// </summary>
        public string Name{
            get{
                return _name;
            }
            set{
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the payment type
        /// </summary>
        public PaymentType PaymentType{
            get{
                return _paymentType;
            }
            set{
                _paymentType = value;
            }
        }

        /// <summary>
        /// Gets or sets the score for the place.
        /// </summary>
        public int Score{
            get{
                return _score;
            }
            set{
                _score = value;
            }
        }

        /// <summary>
        /// Converts this place to a string.
        /// </summary>
        public override string ToString(){
            return _name;
        }

        /// <summary>
        /// Two places are equal when they have the same name.
        /// </summary>
        public override bool Equals(object obj){
            Place p = obj as Place;
            return p != null && _name == p._name;
        }

        /// <summary>
        /// Returns a hash code that matches Equals.
        /// </summary>
        public override int GetHashCode(){
            return _name.GetHashCode();
        }

        /// <summary>
        /// Creates a new place
        /// </summary>
        public Place(string data)
        {
            // A line holds the name, then optionally "|" and the payment types; any text past a
            // second "|" is ignored. A null line throws here.
            string[] bits = data.Split('|');
            _name = bits[0];
            if (bits.Length > 1)
            {
                try
                {
                    // Because the enum is Flags, "Cash, Credit" parses to 5, and a bare number
                    // parses even if it matches no named flag.
                    _paymentType = (PaymentType) Enum.Parse(typeof(PaymentType), bits[1]);
                }
                catch
                {
                    // Unrecognised or empty payment text counts as no payment type rather than
                    // failing the line.
                    _paymentType = PaymentType.None;
                }

            }
            else
                _paymentType = PaymentType.None;

            _score = 0;
        }

        /// <summary>
        /// Default comparison for two places.
        /// </summary>
        public int CompareTo(object obj){
            // CompareTo's contract normally takes null as a smaller value, but null fails this
            // check too, so sorting a list that holds a null throws.
            if( ! (obj is Place))
                throw new Exception( "Cannot compare a Place with an object" );

            Place p = (Place)obj;

            if (_score == p._score)
                return _name.CompareTo(p._name);
            else
                return -1 * _score.CompareTo(p._score);
        }
    }

    /// <summary>
    /// An enumeration of payment types.
    /// </summary>
    [Flags]
    public enum PaymentType
    {
        None = 0,
        Cash = 1,
        Check = 2,
        Credit = 4
    }
}
