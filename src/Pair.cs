/// <summary>
/// Mutable holder for two values of independent types, First and Second.
/// </summary>
public class Pair<T, U> {
        public Pair() {
        }

        public Pair(T first, U second) {
            this.First = first;
            this.Second = second;
        }

        public T First { get; set; }
        public U Second { get; set; }
    };
