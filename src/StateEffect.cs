/// <summary>
/// Per-entity set of effect counters and flags, tied to the owning Base. States change the counters
/// in pairs; for example, PlayerDodgeState raises Dodge in Init and lowers it in Exit. The Land
/// setter raises LandEvt on every assignment, even when the value is unchanged. The Transport
/// setter clamps negatives, so setting -1 stores 0, but the public lowercase fields bypass both the
/// clamp and the event. Reset zeroes dodge, fall, land and transport through their fields, so it
/// raises no LandEvt, and it leaves ice, floatIsle, transportable and fourDirectionState untouched.
/// </summary>
public class StateEffect
{

    public delegate void VoidFunc();

    private Base self;


    private UnityEngine.Collider2D[] regions;
    private int ice;

    private bool transportable = true;
    public int floatIsle;
    public int dodge;
    public int fall;
    public int land;
    public int transport;

    private int fourDirectionState;

    public StateEffect(Base self)
    {
        this.self = self;
    }

    //对物体产生效应
    public int Ice
    {
        get { return ice; }
        set
        {
            ice = value;
        }
    }

    //对自身产生效应
    public int Dodge
    {
        get
        {
            return dodge;
        }

        set
        {
            dodge = value;
        }
    }


    public int Fall
    {
        get
        {
            return fall;
        }

        set
        {
            fall = value;
        }
    }


    public int Land
    {
        get { return land; }
        set
        {
            land = value;
            if (LandEvt != null)
                LandEvt();
        }
    }

    public event VoidFunc LandEvt;


    public bool Transportable
    {
        get { return transportable; }
        set { transportable = value; }
    }


    public int Transport
    {
        get { return transport; }
        set
        {
            transport = value < 0 ? 0 : value;
        }
    }

    public event VoidFunc TransportEvt;

    public int FourDirectionState
    {
        get { return fourDirectionState; }
        set { fourDirectionState = value; }
    }

    public void Reset()
    {
        dodge = 0;
        fall = 0;
        land = 0;
        transport = 0;
    }
}
