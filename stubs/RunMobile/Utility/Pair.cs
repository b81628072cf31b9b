// Stand-in for the RunMobile engine's Pair and Tuple (not the real engine).
namespace RunMobile.Utility
{
    public class Pair<A, B>
    {
        public Pair(A first, B second)
        {
            First = first;
            Second = second;
        }

        public A First { get; set; }

        public B Second { get; set; }
    }

    public class Tuple<A, B, C>
    {
        public Tuple(A first, B second, C third)
        {
            First = first;
            Second = second;
            Third = third;
        }

        public A First { get; set; }

        public B Second { get; set; }

        public C Third { get; set; }
    }
}
