using System.IO;
using System.Windows;

namespace CyvoBex;

public partial class Aplicacao : Application
{
    private System.Threading.Mutex? exclusividade;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        int indice = Array.IndexOf(e.Args, "--perfil");
        string caminho = System.IO.Path.Combine(PerfilInicial.RaizDados, "ultimo_perfil.json");
        // A "--perfil" value wins over the saved file; a flag with no following value falls back
        // to the saved profile.
        string perfil = indice >= 0 && indice + 1 < e.Args.Length ? e.Args[indice + 1] : PerfilInicial.Ler(caminho);
        // Any name outside the three profiles, from the command line or the file, becomes
        // "Pessoal".
        if (!new[] { "Pessoal", "Trabalho", "Testes" }.Contains(perfil))
        {
            perfil = "Pessoal";
        }

        if (!e.Args.Contains("--verificar"))
        {
            // Holding the named mutex for the whole process makes this the single running copy; it
            // is released only in OnExit. The "--verificar" mode skips it, so a check run can
            // start beside an open copy and never rewrites the saved profile.
            exclusividade = new System.Threading.Mutex(true, @"Local\CyvoBex034", out bool criado);
            if (!criado)
            {
                MessageBox.Show("O CyvoBex já está aberto. Use o botão de perfil na janela existente.", "CyvoBex");
                Shutdown();
                return;
            }

            try
            {
                PerfilInicial.Salvar(caminho, perfil);
            }
            catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException)
            {
                MessageBox.Show("Não foi possível lembrar o perfil para a próxima abertura.", "CyvoBex");
            }
        }

        new JanelaPrincipal(perfil, e.Args.Contains("--verificar")).Show();
    }

    internal void TrocarPerfil(JanelaPrincipal anterior, string perfil)
    {
        if (!PerfilInicial.Valido(perfil))
        {
            return;
        }

        var nova = new JanelaPrincipal(perfil, false)
        {
            Left = anterior.Left,
            Top = anterior.Top,
            Width = anterior.Width,
            Height = anterior.Height,
            WindowStartupLocation = WindowStartupLocation.Manual,
            WindowState = anterior.WindowState
        };
        // MainWindow moves to the new window before the old one closes, so the application does
        // not treat the close as the main window going away.
        MainWindow = nova;
        nova.Show();
        anterior.Close();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        exclusividade?.Dispose();
        base.OnExit(e);
    }

    protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
    {
        JanelaPrincipal.PreservarAntesDoWindowsEncerrar();
        base.OnSessionEnding(e);
    }
}

internal static class PerfilInicial
{
    internal static string RaizDados => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AppData", "Local", "CyvoBex");

    internal static bool Valido(string? perfil) => perfil is "Pessoal" or "Trabalho" or "Testes";

    internal static string Ler(string caminho)
    {
        try
        {
            // The backup left by File.Replace is read when the main file is missing, unreadable or
            // holds no valid profile.
            foreach (string arquivo in new[] { caminho, caminho + ".bak" })
            {
                if (!File.Exists(arquivo))
                {
                    continue;
                }

                try
                {
                    string? perfil = System.Text.Json.JsonSerializer.Deserialize<string>(File.ReadAllText(arquivo));
                    if (Valido(perfil))
                    {
                        return perfil!;
                    }
                }
                catch (System.Text.Json.JsonException)
                {
                }
            }

            // With no readable file, or no valid profile in either one, the start-up profile is
            // "Pessoal".
            return "Pessoal";
        }
        catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
        {
            return "Pessoal";
        }
    }

    internal static void Salvar(string caminho, string perfil)
    {
        if (!Valido(perfil))
        {
            throw new ArgumentException("Perfil inválido.");
        }

        ArmazenamentoAtomico.Gravar(caminho, System.Text.Json.JsonSerializer.Serialize(perfil));
    }
}

internal static class ArmazenamentoAtomico
{
    internal static void Gravar(string caminho, string conteudo)
    {
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(caminho)!);
        // A fresh GUID per write keeps the temporary name unique, so FileMode.CreateNew does not
        // collide with a leftover from an earlier run.
        string temporario = caminho + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            using (var arquivo = new FileStream(temporario, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(conteudo);
                arquivo.Write(bytes);
                // The bytes are flushed to disk before the swap, so the main file only ever points
                // at complete content.
                arquivo.Flush(true);
            }

            if (File.Exists(caminho))
            {
                // Replacing keeps the previous contents as ".bak", which Ler falls back to.
                File.Replace(temporario, caminho, caminho + ".bak", true);
            }
            else
            {
                File.Move(temporario, caminho);
            }
        }
        finally
        {
            // Removes the temporary file if a write, swap or move failed.
            if (File.Exists(temporario))
            {
                File.Delete(temporario);
            }
        }
    }
}
