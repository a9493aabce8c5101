/*
 * Handler of FHeader.CompanyChangedEvent: receives the company chosen in the header.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Controls.Events;

public delegate void CompanyChangedEventHandler(object sender, DtoCompany company);
