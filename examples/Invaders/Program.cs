// The host's part for the arcade game (placeholder until the scenes are written).
public static class Program
{
	public static void Main(string[] args) { }
}
