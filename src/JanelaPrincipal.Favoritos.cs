/*
 * Builds the main window's secondary windows and zoom controls: a dialog that names a favorite and
 * picks its folder, a non-modal favorites window grouped by folder, a live downloads window, and
 * zoom buttons for the current tab. The favorites window rebuilds its whole list from the shared
 * favoritos list after every edit or removal, saving through SalvarFavoritos first. Each
 * registered download redraws the downloads window whenever its progress or state changes. The
 * zoom buttons act only while the selected tab shows its own initialized WebView2, and
 * AtualizarZoom keeps their labels and enabled state in step with the clamp used by AlterarZoom.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace CyvoBex;

public sealed partial class JanelaPrincipal : Window
{
    private static readonly string[] CoresVisual = ["#6D28D9", "#1D4ED8", "#0F766E", "#BE185D", "#92400E"];
    /// <summary>
    /// ToString(3) keeps major.minor.build; "0.0.0" is used when the assembly has no version.
    /// </summary>
    private static readonly string Versao = typeof(JanelaPrincipal).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";
    private static readonly Dictionary<string, string> ultimoEstadoGravado = new();
    private static readonly JsonSerializerOptions opcoesSessao = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Returns null when the dialog is closed without saving; otherwise returns the trimmed name
    /// and the trimmed folder, with a blank folder becoming "Geral".
    /// </summary>
    private (string Titulo, string Pasta)? EditarFavorito(string titulo, string pastaFavorito)
    {
        var dialogo = new Window { Title = "Salvar favorito", Width = 420, Height = 270, ResizeMode = ResizeMode.NoResize, Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
        var conteudo = new StackPanel { Margin = new Thickness(20) };
        var nome = new TextBox { Text = titulo, Padding = new Thickness(8) };
        var pastaBox = new ComboBox { IsEditable = true, Text = pastaFavorito, Padding = new Thickness(8) };
        // Offers the folders already in use plus "Geral", without duplicates and in first-seen
        // order; the box is editable so a new folder can be typed.
        foreach (var pasta in favoritos.Select(f => f.Pasta).Append("Geral").Distinct()) pastaBox.Items.Add(pasta);
        conteudo.Children.Add(new TextBlock { Text = "Nome" });
        conteudo.Children.Add(nome);
        conteudo.Children.Add(new TextBlock { Text = "Pasta (escolha ou digite)", Margin = new Thickness(0, 12, 0, 0) });
        conteudo.Children.Add(pastaBox);
        var salvar = Botao("Salvar", () =>
        {
            // A blank name leaves DialogResult unset, so the dialog stays open instead of saving
            // an empty title.
            if (!string.IsNullOrWhiteSpace(nome.Text))
            {
                dialogo.DialogResult = true;
            }
        },
            "Salvar favorito");
        // IsDefault lets Enter trigger Save.
        salvar.IsDefault = true;
        conteudo.Children.Add(salvar);
        dialogo.Content = conteudo;
        return dialogo.ShowDialog() == true
            ? (nome.Text.Trim(), string.IsNullOrWhiteSpace(pastaBox.Text) ? "Geral" : pastaBox.Text.Trim())
            : null;
    }

    private void MostrarFavoritos()
    {
        // Declared before Atualizar so its closures can capture them; both are assigned before the
        // first call.
        StackPanel? lista = null;
        Window? janela = null;

        void Atualizar()
        {
            lista!.Children.Clear();
            void Receber(List<Registro> itens, StackPanel destino)
            {
                foreach (var favorito in itens)
                {
                    var linha = new StackPanel { Orientation = Orientation.Horizontal };
                    linha.Children.Add(Botao(favorito.Titulo, () => AbrirNaAtual(favorito.Url), favorito.Url));
                    linha.Children.Add(Botao("Editar", () =>
                    {
                        var edicao = EditarFavorito(favorito.Titulo, favorito.Pasta);
                        if (edicao is { } dados)
                        {
                            // Records compare by value, so IndexOf finds the first entry equal in
                            // every field; -1 means the list changed since drawing, and the view
                            // is just redrawn.
                            int indice = favoritos.IndexOf(favorito);
                            if (indice < 0) { Atualizar(); return; }
                            // with copies the record, so Url and Data are kept and only title and
                            // folder change.
                            favoritos[indice] = favorito with { Titulo = dados.Titulo, Pasta = dados.Pasta };
                            SalvarFavoritos(); Atualizar();
                        }
                    }, "Editar este favorito"));
                    linha.Children.Add(Botao("Remover", () =>
                    { favoritos.Remove(favorito); SalvarFavoritos(); Atualizar(); }, "Remover dos favoritos"));
                    destino.Children.Add(linha);
                }
            }
            if (favoritos.Count == 0)
            {
                lista.Children.Add(new TextBlock { Text = "Sem favoritos neste perfil." });
                return;
            }
            // Folders are sorted by name, and titles are sorted within each folder.
            foreach (var pasta in favoritos.GroupBy(f => f.Pasta).OrderBy(g => g.Key))
            {
                var dobra = new StackPanel { Margin = new Thickness(0, 0, 0, 14) };
                dobra.Children.Add(new TextBlock { Text = pasta.Key, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 4) });
                Receber(pasta.OrderBy(f => f.Titulo).ToList(), dobra);
                lista.Children.Add(dobra);
            }
        }

        // The title shows the profile active when the window was opened.
        janela = new Window { Title = "Favoritos — " + perfilAtual, Width = 650, Height = 550, Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
        lista = new StackPanel { Margin = new Thickness(16) };
        Atualizar();
        janela.Content = new ScrollViewer { Content = lista };
        janela.Show();
    }

    /// <summary>
    /// Both events redraw the whole list; MostrarDownloads opens the window or brings it forward.
    /// </summary>
    private void RegistrarDownload(CoreWebView2DownloadOperation operacao)
    {
        downloads.Add(operacao);
        operacao.BytesReceivedChanged += (_, _) => AtualizarDownloads();
        operacao.StateChanged += (_, _) => AtualizarDownloads();
        MostrarDownloads();
    }

    private void MostrarDownloads()
    {
        // Only one downloads window exists at a time; Closed clears both fields so the next call
        // builds a fresh one.
        if (janelaDownloads is null)
        {
            listaDownloads = new StackPanel { Margin = new Thickness(16) };
            janelaDownloads = new Window { Title = "Downloads — " + perfilAtual, Width = 650, Height = 480,
                Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new ScrollViewer { Content = listaDownloads } };
            janelaDownloads.Closed += (_, _) => { janelaDownloads = null; listaDownloads = null; };
            janelaDownloads.Show();
        }
        AtualizarDownloads();
        janelaDownloads.Activate();
    }

    private void AtualizarDownloads()
    {
        // With no window open, progress events from running downloads are ignored.
        if (listaDownloads is null) return;
        listaDownloads.Children.Clear();
        if (downloads.Count == 0)
            listaDownloads.Children.Add(new TextBlock { Text = "Nenhum download nesta sessão." });
        // Newest downloads are listed first.
        foreach (var download in downloads.AsEnumerable().Reverse())
        {
            var linha = new StackPanel { Margin = new Thickness(0, 0, 0, 20) };
            linha.Children.Add(new TextBlock { Text = Path.GetFileName(download.ResultFilePath), FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            // An unknown total becomes 0, which shows an indeterminate bar while downloading;
            // Maximum falls back to 1 so it is never zero.
            ulong total = download.TotalBytesToReceive ?? 0;
            linha.Children.Add(new ProgressBar { Height = 8, Margin = new Thickness(0, 8, 0, 4),
                IsIndeterminate = total <= 0 && download.State == CoreWebView2DownloadState.InProgress,
                Maximum = total > 0 ? total : 1, Value = download.BytesReceived });
            string estado = download.State == CoreWebView2DownloadState.Completed ? "Concluído"
                : download.State == CoreWebView2DownloadState.Interrupted ? "Interrompido: " + download.InterruptReason : "Baixando";
            // 1048576 bytes is one MiB, so 3670016 received bytes shows as 3.5 MB.
            linha.Children.Add(new TextBlock { Text = $"{estado} • {download.BytesReceived / 1048576.0:0.0} MB" });
            if (download.State == CoreWebView2DownloadState.InProgress)
                linha.Children.Add(Botao("Cancelar", () => download.Cancel(), "Cancelar download"));
            if (download.State == CoreWebView2DownloadState.Completed)
                linha.Children.Add(Botao("Abrir pasta", () =>
                {
                    // The /select, argument makes Explorer open the containing folder with the
                    // file highlighted; failures are reported through InformarErro.
                    try { Process.Start(new ProcessStartInfo("explorer.exe") { UseShellExecute = true, ArgumentList = { "/select,", download.ResultFilePath } }); }
                    catch (Exception e) { InformarErro("Não foi possível abrir a pasta", e); }
                }, "Mostrar arquivo na pasta"));
            listaDownloads.Children.Add(linha);
        }
    }

    private void InstalarZoom(StackPanel controles)
    {
        // Each click changes the zoom by 0.1, that is 10 percentage points.
        diminuirZoom = Botao("−", () => AlterarZoom(-.1), "Diminuir zoom — Ctrl −");
        percentualZoom = Botao("100%", () => AlterarZoom(0, true), "Restaurar zoom — Ctrl 0");
        aumentarZoom = Botao("+", () => AlterarZoom(.1), "Aumentar zoom — Ctrl +");
        controles.Children.Add(diminuirZoom);
        controles.Children.Add(percentualZoom);
        controles.Children.Add(aumentarZoom);
        AtualizarZoom();
    }

    private void AlterarZoom(double variacao, bool restaurar = false)
    {
        var web = Atual?.Navegador;
        // The tab may show something other than its browser, and zoom is changed only when its
        // content is the browser itself.
        if (web?.CoreWebView2 is null || Atual?.Aba.Content != web) return;
        // Rounding to two decimals stops repeated steps from drifting; the clamp keeps the factor
        // from 0.25 to 3, so 2.95 + 0.1 = 3.05 becomes 3.
        web.ZoomFactor = restaurar ? 1 : Math.Clamp(Math.Round(web.ZoomFactor + variacao, 2), .25, 3);
        AtualizarZoom();
    }

    private void AtualizarZoom()
    {
        // Before InstalarZoom runs, the buttons do not exist yet.
        if (percentualZoom is null) return;
        var web = Atual?.Navegador;
        bool ativa = web?.CoreWebView2 is not null && Atual?.Aba.Content == web;
        // A factor of 1.1 shows as 110%; with no usable browser the label reads 100% and the
        // buttons are disabled.
        percentualZoom.Content = ativa ? $"{Math.Round(web!.ZoomFactor * 100)}%" : "100%";
        percentualZoom.IsEnabled = ativa;
        // These limits match the clamp in AlterarZoom, so a button is disabled once its bound is
        // reached.
        diminuirZoom.IsEnabled = ativa && web!.ZoomFactor > .25;
        aumentarZoom.IsEnabled = ativa && web!.ZoomFactor < 3;
    }

    private sealed record PreferenciaVisual(bool Alegre = false, bool Animacoes = false, bool Galeria = false);

    private sealed record GuiaArrastada(Pagina Pagina);
    /// <summary>
    /// Value equality of this record decides which entry IndexOf and Remove match in the favorites
    /// window.
    /// </summary>
    private sealed record Registro(string Titulo, string Url, DateTime Data, string Pasta = "Geral");
    /// <summary>
    /// Groups one tab's browser control, its TabItem and its header text, which is cut off with an
    /// ellipsis beyond 180 pixels.
    /// </summary>
    private sealed class Pagina
    {
        public Microsoft.Web.WebView2.Wpf.WebView2 Navegador { get; } = new();
        public TabItem Aba { get; } = new();
        public TextBlock Titulo { get; } = new() { Text = "Nova aba", MaxWidth = 180, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
        public string UrlPersistivel { get; set; } = "cyvobex:inicio";
        public bool Fechada { get; set; }
        public JanelaPrincipal? Dona { get; set; }
    }
    /// <summary>
    /// Holds a closed tab's address and its position in the tab strip.
    /// </summary>
    private sealed record AbaFechada(string Url, int Posicao);
}
