// WorldState's turn states: an AI's turn ends as OldCharacter.ReturnToBaseLocation ends the
// player's, by updating the turn order and giving control to the next character
public static class TurnStateType
{
    public const int UPDATE_TURN_ORDER = 3;
}
