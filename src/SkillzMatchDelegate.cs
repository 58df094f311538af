/*
 * Declares callback interfaces for Skillz matches: a base contract for a match beginning and for
 * leaving Skillz.
 */
using SkillzSDK;

public interface SkillzMatchDelegate
{
    void matchWillBegin(Match matchInfo);
    void skillzWillExit();
}

/// <summary>
/// The sync variant adds match completion, received bytes, and connection events for the current
/// player and for opponents identified by ulong ID.
/// </summary>
public interface SkillzSyncDelegate : SkillzMatchDelegate
{
    void OnMatchCompleted();
    void OnDidReceiveData(byte[] value);
    void OnCurrentPlayerHasLostConnection();
    void OnCurrentPlayerHasReconnected();
    void OnCurrentPlayerHasLeftMatch();
    void OnOpponentHasLostConnection(ulong playerId);
    void OnOpponentHasReconnected(ulong playerId);
    void OnOpponentHasLeftMatch(ulong playerId);
}
