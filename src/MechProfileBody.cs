/// <summary>
/// The four body parts of one mech, each with its colour, plus the overall colour. Fields, not
/// properties, because MechProfile loads them by ref.
/// </summary>
[System.Serializable]
public class MechProfileBody {

    public ColorProfile     overallColor;

    public EquippableBody   head;
    public ColorProfile     headColor;

    public EquippableBody   torso;
    public ColorProfile     torsoColor;

    public EquippableBody   arms;
    public ColorProfile     armsColor;

    public EquippableBody   legs;
    public ColorProfile     legsColor;

    public MechProfileBody() {
        this.overallColor = new ColorProfile();
        this.headColor = new ColorProfile();
        this.torsoColor = new ColorProfile();
        this.armsColor = new ColorProfile();
        this.legsColor = new ColorProfile();
    }
}
