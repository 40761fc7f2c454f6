/*
 * Holds one monster's detail with a maximum and minimum count and a move number, all set by the
 * constructor.
 */
using DB.Model;

public class MonsterMount {
    public int MaxMount;
    public int MinMount;
    public int FullmoveNum;
    public FBMonsterDetail Monster;

    public MonsterMount(int max, int min, int fullmoveNum, FBMonsterDetail m) {
        this.MaxMount = max;
        this.MinMount = min;
        this.FullmoveNum = fullmoveNum;
        this.Monster = m;
    }
}
