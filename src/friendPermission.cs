// A friend's permission in the party: normal, or a free pass
public enum friendPermission
{
    DEFAULT = 0,
    FREE_PASS = 1
}
