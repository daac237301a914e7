// WorldState's turn states: an AI's turn ends as OldCharacter.ReturnToBaseLocation ends the
// player's, with 3 (update the turn order and give control to the next character)
public static class TurnStateType
{
    public const int BATTLE_START = 3;
}
