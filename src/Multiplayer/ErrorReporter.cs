/*
 * Receives server RPCs about login, registration and account upgrades and turns each into a status
 * message on the login screen, or into a game-list message for the members-only world error. Two
 * handlers also change login state: a successful registration switches the login screen to logging
 * in, and too many attempts lock login for ten seconds.
 */
using UnityEngine;
using System.Collections;
internal class ErrorReporter : uLink.MonoBehaviour
{
    [RPC]
    private void ErrAccExists()
    {
        Login.MessageField = "Username taken";
    }
    [RPC]
    private void ErrIncorrectPassword()
    { 
        Login.MessageField = "Incorrect password";
    }
    [RPC]
    private void ErrOutdatedVersion()
    {
        Login.MessageField = "Your game needs to be updated\n download new game at www.gamestudio.example to play";
    }
    [RPC]
    private void ErrAccDoesntExist()
    {
        Login.MessageField = "Account doesn't exist";
    }
    [RPC]
    private void ErrUserAlreadyLoggedIn()
    {
        Login.MessageField = "User already logged in";
    }
    [RPC]
    private void ErrUpgradeKeyDoesntExist()
    {
        Login.MessageField = "Upgrade key is invalid";
    }
    [RPC]
    private void ErrUpgradeKeyAlreadyUsed()
    {
        Login.MessageField = "Upgrade key has been used";
    }
    [RPC]
    private void ErrAccountAlreadyMember()
    {
        Login.MessageField = "You are already a member";
    }
    [RPC]
    private void UpdateSuccessfullyUpgraded()
    {
        Login.MessageField = "You have successfully upgraded your account";

    }
    [RPC]
    private void RegistrationSuccessful()
    {
        Login.MessageField = "Account has been registered";
        Login.LoginState = LoginStates.LoggingIn;
    }
    [RPC]
    private void ErrMembersOnlyWorld()
    {
        GameList.Messages.AddMessage("Worlds with 5 or more players are restricted to members only, if you want to play in these worlds purchase a members upgrade at www.gamestudio.example");
    }
    [RPC]
    private IEnumerator ErrTooManyAttempts()
    {
        Login.MessageField = "Too many logins, wait a little while";
        // LoginLocked stays true through the ten-second wait and is cleared by this same handler
        // when it resumes.
        Login.LoginLocked = true;
        yield return new WaitForSeconds(10);
        Login.LoginLocked = false;
    }
}
