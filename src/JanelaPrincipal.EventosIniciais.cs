/*
 * Connects the browser window's toolbar, address box and tab strip to the current page, and hooks
 * the window's load, close and closing events. Windows opened from another window only start the
 * session timer on load. Otherwise load creates the data folder, records the active profile,
 * creates the WebView2 environment in a "perfil" subfolder, then reads and restores the saved
 * session. Closing stops the timer, saves the session, and disposes the AI browser and every tab's
 * browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CyvoBex;

/// <summary>Navegador Web com várias guias e perfil dedicado.</summary>
public sealed partial class JanelaPrincipal : Window
{
    /// <summary>Guias, guia selecionada, posição e tamanho de uma janela salva.</summary>
    private sealed record JanelaSalva(List<string> Urls, int Selecionada, double Esquerda, double Topo, double Largura, double Altura, bool Maximizada);

    /// <summary>Sessão gravada com as guias da janela e as janelas abertas.</summary>
    private sealed record Sessao(List<string> Urls, int Selecionada, List<JanelaSalva>? Janelas = null, DateTime? AtualizadaEm = null);

    /// <summary>Liga os controles da barra e os eventos de abertura e fechamento da janela.</summary>
    private void ConectarEventosIniciais(JanelaPrincipal? origem, bool verificar)
    {
        voltarBotao.Click += (_, _) => { if (Atual?.Navegador.CanGoBack == true) Atual.Navegador.GoBack(); };
        avancarBotao.Click += (_, _) => { if (Atual?.Navegador.CanGoForward == true) Atual.Navegador.GoForward(); };
        recarregarBotao.Click += (_, _) => Atual?.Navegador.CoreWebView2?.Reload();
        iaBotao.Click += (_, _) => AbrirPainelIa();
        endereco.KeyDown += (_, e) => { if (e.Key == Key.Enter) { Navegar(endereco.Text); e.Handled = true; } };
        velocidadeBotao.Click += (_, _) => AbrirFerramentaGtelas("V2_gtelas_velocidade.php");
        // SelectionChanged is a bubbling routed event, so the source check ignores selection
        // changes raised by selectors inside tab content.
        abas.SelectionChanged += (_, e) => { if (e.Source == abas) { AtualizarBarra(true); SalvarSessao(false); } };
        Closed += (_, _) => SalvarSessao(false);
        Loaded += async (_, _) =>
        {
            // A window with an origin skips folder, profile and environment setup, as well as
            // session restore.
            if (origem is not null) { timerSessao.Start(); return; }
            try
            {
                Directory.CreateDirectory(pasta);
                if (!verificar) PerfilInicial.Salvar(Path.Combine(PerfilInicial.RaizDados, "ultimo_perfil.json"), perfilAtual);
                // The task is stored without awaiting, so environment creation overlaps with
                // reading and restoring the session.
                ambiente = CoreWebView2Environment.CreateAsync(null, Path.Combine(pasta, "perfil"));
                var sessao = LerSessao();
                await RestaurarJanelas(sessao);
                // The diagnostic file is written only on a normal start; the verify mode runs the
                // resource check instead.
                if (!verificar)
                    File.WriteAllText(Path.Combine(pasta, "diagnostico_inicio.json"), JsonSerializer.Serialize(new { versao = Versao, perfil = perfilAtual, favoritos = favoritos.Count, data = DateTime.Now }));
                if (verificar) await VerificarRecursos();
            }
            catch (Exception erro)
            {
                // Any failure in this startup sequence is caught here and reported to the user.
                InformarErro("Não foi possível iniciar o CyvoBex", erro);
            }
        };
        Closing += (_, _) =>
        {
            timerSessao.Stop();
            // Passes true when another window using the same data folder is still open and not
            // closing.
            SalvarSessao(Application.Current.Windows.OfType<JanelaPrincipal>().Any(j => j != this && j.pasta == pasta && !j.encerrando));
            // Set only after the session is saved, so the save above still runs in a window that
            // is not yet marked as ending.
            encerrando = true;
            navegadorIa.Dispose();
            foreach (var item in abas.Items.Cast<TabItem>())
            {
                var pagina = (Pagina)item.Tag;
                pagina.Fechada = true;
                pagina.Navegador.Dispose();
            }
        };
    }
}
