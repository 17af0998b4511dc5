/*
 * Shows the modal coverage configuration dialog and turns the settings the user accepts into a
 * coverage configuration. Each public edit method supplies a lambda that builds the dialog view
 * model. EditConfigurationImpl then creates a transient lifetime, a close signal and an accept
 * command, calls that lambda, shows the dialog and returns the configuration captured by the
 * accept command, or null if it never ran. For the Common context, accepted arguments and info are
 * stored in the optional initialization data holder, and EditNewConfiguration reads them back to
 * prefill the next new dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Argument;
using JetBrains.Profiler.Editor.Windows.WPF.Core;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;
using JetBrains.Common.Util;
using JetBrains.Common.Util.ViewModel.ModalWindows;
using Key = System.Windows.Input.Key;

// MelbeTra disable PossibleMultipleEnumeration

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
  [ShellComponent]
  internal class ConfiguratorFacade : IConfiguratorFacade, IHideImplementation<FakeConfiguratorFacade>
  {
    private const string ConfiguratorDialogTitle = "Coverage Configuration";

    [NotNull] private readonly IConfigurationFactory myConfigurationFactory;
    [NotNull] private readonly IWpfConfigurator myConfigurator;
    [NotNull] private readonly IRawConfigurationConverter myConfigurationConverter;
    [NotNull] private readonly IWpfDialogController myWpfDialogController;
    /// <summary>
    /// Optional. When it is absent, new dialogs start from a factory default configuration and
    /// accepted settings are not remembered.
    /// </summary>
    [CanBeNull] private readonly IConfiguratorInitializationDataHolder myInitializationDataHolder;

    /// <summary>
    /// Builds the dialog view model from the lifetime, accept command and close signal that
    /// EditConfigurationImpl owns; the built view model must use exactly these.
    /// </summary>
    private delegate IModalWindowViewModel ConfiguratorViewModelConstructor(
      Lifetimes.Lifetime lifetime, 
      AcceptConfigurationAction startProfilingCommand,
      ISignal<bool> needCloseSignal);

    public ConfiguratorFacade(
      [NotNull] IConfigurationFactory configurationFactory,
      [NotNull] IWpfConfigurator configurator,
      [NotNull] IRawConfigurationConverter configurationConverter,
      [NotNull] IWpfDialogController wpfDialogController,
      [Optional] IConfiguratorInitializationDataHolder initializationDataHolder)
    {
      myConfigurationFactory = configurationFactory ?? throw new ArgumentNullException(nameof(configurationFactory));
      myConfigurator = configurator ?? throw new ArgumentNullException(nameof(configurator));
      myConfigurationConverter = configurationConverter ?? throw new ArgumentNullException(nameof(configurationConverter));
      myInitializationDataHolder = initializationDataHolder;
      myWpfDialogController = wpfDialogController ?? throw new ArgumentNullException(nameof(wpfDialogController));
    }
    
    public ICoverageConfiguration EditNewConfiguration(CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters)
    {
      ConfiguratorViewModelConstructor constructor = (lifetime, startProfilingCommand, needCloseSignal) =>
      {
        IEnumerable<IArgument> arguments = null;
        CoverageInfo coverageInfo = null;
        Type argumentsType = null;
        // Stored data, if any, supplies the starting arguments, argument type and coverage info.
        // Only the first CoverageInfo among the stored infos is used.
        if (myInitializationDataHolder != null)
        {
          myInitializationDataHolder.GetInitializationData(out arguments, out var infos, out argumentsType);
          coverageInfo = infos.OfType<CoverageInfo>().FirstOrDefault();
        }

        // Without stored coverage info, a fresh Common configuration is created and converted. Its
        // Info must be a CoverageInfo, or building the dialog throws.
        if (coverageInfo == null)
        {
          var configuration = myConfigurationConverter.Convert(
            myConfigurationFactory.CreateConfiguration(ConfigurationContext.Common));
          coverageInfo = configuration.Info as CoverageInfo;
          if (coverageInfo == null)
          {
            throw new ApplicationException("Unexpected ProfileConfiguration.Info type");
          }
        }
        // The caller's filters replace the scope filters whether the info came from stored data or
        // from the factory, so the dialog opens with the current filters.
        coverageInfo.InjectInfo.Scope.PatternFilters = FiltersConverter.ToProfilerFilters(coverageFilters);
        coverageInfo.InjectInfo.Scope.DenyAttributeFilters = FiltersConverter.ToProfilerFilters(attributeFilters);
        var configuratorViewModel = myConfigurator.BuildNewLocalConfiguration(
          lifetime,
          ConfiguratorProfilationType.Native,
          startProfilingCommand,
          out var configuratorPipe,
          CoverageConfiguratorNamingProvider.Instance);

        // The pipe only exists as an out value of the build call, so it is seeded after the view
        // model is built.
        configuratorPipe.InfoController.Value = coverageInfo;

        // Each assignment replaces the controller's previous value, so the last stored argument is
        // the one left set.
        arguments?.ForEach(arg =>
        {
          configuratorPipe.ArgumentController.Value = arg;
        });
        if (argumentsType != null)
        {
          configuratorPipe.ArgumentTypeController.Value = argumentsType;
        }

        return CoverageDialogWindowNewConfigurationViewModel.Wrap(lifetime, configuratorViewModel, needCloseSignal, ConfiguratorDialogTitle);
      };
      return EditConfigurationImpl(constructor, ConfigurationContext.Common);
    }

    /// <summary>
    /// Builds the dialog from the converted existing configuration. No stored data or filters are
    /// applied here. The caller's context goes to EditConfigurationImpl, where it is kept in the
    /// result and decides whether accepted data is stored.
    /// </summary>
    public ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration, ConfigurationContext context)
    {
      ConfiguratorViewModelConstructor constructor = (lifetime, startProfilingCommand, needCloseSignal) =>
      {
        var configuratorViewModel = myConfigurator.BuildExistingConfigurationViewModel(
          lifetime,
          ConfiguratorProfilationType.Native,
          myConfigurationConverter.Convert(configuration),
          startProfilingCommand,
          CoverageConfiguratorNamingProvider.Instance);
        return CoverageDialogWindowExistingConfigurationViewModel.Wrap(lifetime, configuratorViewModel, needCloseSignal, ConfiguratorDialogTitle);
      };

      return EditConfigurationImpl(constructor, context);
    }

    private ICoverageConfiguration EditConfigurationImpl(ConfiguratorViewModelConstructor createConfiguratorViewModel, ConfigurationContext context)
    {
      ICoverageConfiguration configuration = null;
      // The signal, the accept command and the view model all live on this lifetime, which ends
      // when the using block exits after ShowDialog returns.
      using (var dialogLifetime = new TransientLifetime("EditConfigurationImpl"))
      {
        var closeDialogSignal = new Signal<bool>(dialogLifetime, "closeDialogSignal");
        
        // Runs on acceptance. It captures the result in the local configuration and fires the
        // close signal that the host window view model was given.
        var startProfilingCommand = new AcceptConfigurationAction(profileConfiguration =>
        {
          // Only Common-context acceptances are stored, so edits made in other contexts leave the
          // defaults of the next new dialog unchanged.
          if (context == ConfigurationContext.Common && myInitializationDataHolder != null)
          {
            myInitializationDataHolder.AddInitializationData(profileConfiguration.Argument, profileConfiguration.Info);
          }
          configuration = new CoverageConfiguration(profileConfiguration, context);
          closeDialogSignal.Fire(true);
        });
        
        var content = createConfiguratorViewModel(dialogLifetime, startProfilingCommand, closeDialogSignal);
        myWpfDialogController.ShowDialog(content);
      }

      // Still null unless the accept command ran while the dialog was shown.
      return configuration;
    }

    /// <summary>
    /// True only while Ctrl, Alt and Shift are all held, on either side of the keyboard. It reads
    /// the live WPF keyboard state, so the answer reflects the moment of the call.
    /// </summary>
    public bool IsAdditionalConfigurationRequested()
    {
      bool ctrlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
      bool altPressed = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
      bool shiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
      return ctrlPressed && altPressed && shiftPressed;
    }
  }
}
