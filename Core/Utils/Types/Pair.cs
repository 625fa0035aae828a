/*
 * Holds two values of any types; the public fields and the First and Second properties share the
 * same storage.
 */
namespace Core.Utils.Types {
    public class Pair<T1, T2> {
        public Pair() { }
        public Pair(T1 f, T2 s) { this.first = f; this.second = s ;}
        public T1 first;
        public T2 second;

        public T1 First {
            get { return first; }
            set { first = value; }
        }

        public T2 Second {
            get { return second; }
            set { second = value; }
        }
    }
}
