// Stand-in for the app's server: the password reset and change (forgotPassword, oneTimeCheck, changePassword;
// src/Services/ForgotPasswordService.cs, OnetimePasswordCheckService.cs, ChangePasswordService.cs).
using System.Security.Cryptography;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// The reset: forgotPassword mode 0 answers the registered mail address and a one-time token, mode 1 issues a
/// one-time password for that token ("mailed": printed on the server's console and kept in User.OneTimePassword),
/// oneTimeCheck checks it and answers mstUserId, changePassword with that mstUserId sets the new password.
/// The change: changePassword checks the old password. Either way the password's expiry moves on.
/// </summary>
public static class Password
{
    /// <summary>How long an issued one-time password may be used (1101 after it).</summary>
    public static readonly TimeSpan OneTimeValid = TimeSpan.FromMinutes(30);

    /// <summary>Fields: loginId, deviceLanguage, mode (0 ask, 1 send), systemFlg. Only a CyvoBex account is reset here (1702).</summary>
    public static object Forgot(Req r)
    {
        var user = r.Store.FindUser(r.Get("loginId"));
        var mode = r.Int("mode");
        if (user == null)
            return Codes.Reply(Codes.WrongIdOrPassword);
        if (mode is not (0 or 1))
            return Codes.Reply(Codes.ServerError);
        var systemFlg = r.Int("systemFlg");
        if (user.AskSystem && systemFlg is not (0 or 1))
            return Codes.Reply(Codes.SelectSystem);
        if (user.AskSystem ? systemFlg != 0 : user.CyvobexUserId == null)
            return Codes.Reply(Codes.PasswordDifferentServer);

        if (mode == 0 || user.OneTimeToken == null)
        {
            user.OneTimeToken = Guid.NewGuid().ToString("N");
            user.OneTimePassword = null;
        }
        if (mode == 1)
        {
            user.OneTimePassword = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            user.OneTimeIssued = DateTime.Now;
            Console.WriteLine("forgotPassword: mail to " + user.MailAddress + ": the one-time password of " + user.LoginId + " is " + user.OneTimePassword);
        }
        var reply = Codes.Reply(Codes.OK);
        reply["mailAddress"] = user.MailAddress ?? "";
        reply["oneTimeToken"] = user.OneTimeToken;
        return reply;
    }

    /// <summary>Fields: loginId, oneTimeToken, onetimePass. 1201 when they don't match what forgotPassword issued.</summary>
    public static object OneTimeCheck(Req r)
    {
        var user = r.Store.FindUser(r.Get("loginId"));
        if (user?.OneTimePassword == null || r.Get("oneTimeToken") != user.OneTimeToken || r.Get("onetimePass") != user.OneTimePassword)
            return Codes.Reply(Codes.WrongIdOrPassword);
        var issued = user.OneTimeIssued;
        user.OneTimeToken = null;
        user.OneTimePassword = null;
        if (DateTime.Now - issued > OneTimeValid)
            return Codes.Reply(Codes.PasswordExpired);

        user.ResetGranted = true;
        var reply = Codes.Reply(Codes.OK);
        reply["mstUserId"] = user.CyvobexUserNumber;
        return reply;
    }

    /// <summary>
    /// Fields: loginId, passwordOld, passwordNew, systemFlg, mstUserId. With mstUserId (a checked reset) no old
    /// password is needed; else the old one must match (1201). 1701 until a user of two systems names one;
    /// 1901 when the new password breaks the policy.
    /// </summary>
    public static object Change(Req r)
    {
        var mstUserId = r.Get("mstUserId");
        User user;
        if (mstUserId != null)
        {
            user = r.Store.FindUserByNumber(mstUserId);
            if (user == null || !user.ResetGranted || user.LoginId != (r.Get("loginId") ?? user.LoginId))
                return Codes.Reply(Codes.WrongIdOrPassword);
        }
        else
        {
            user = r.Store.FindUser(r.Get("loginId"));
            if (user == null)
                return Codes.Reply(Codes.WrongIdOrPassword);
            if (user.AskSystem && r.Int("systemFlg") is not (0 or 1))
                return Codes.Reply(Codes.SelectSystem);
            if (r.Get("passwordOld") != user.Password)
                return Codes.Reply(Codes.WrongIdOrPassword);
        }

        var password = r.Get("passwordNew");
        if (!MeetsPolicy(password))
            return Codes.Reply(Codes.PasswordPolicy);
        user.Password = password;
        user.PasswordExpires = DateTime.Today.AddDays(r.Store.Settings.PasswordValidDays);
        user.ResetGranted = false;
        return Codes.Reply(Codes.OK);
    }

    /// <summary>At least 8 characters with a lowercase and an uppercase letter, a digit and a symbol (ChangePassword_InputPasswordPolicy).</summary>
    private static bool MeetsPolicy(string password) =>
        password != null && password.Length >= 8 && password.Any(char.IsLower) && password.Any(char.IsUpper)
        && password.Any(char.IsDigit) && password.Any(c => !char.IsLetterOrDigit(c));
}
